/*
 * Shows a four-page help overlay. OpenHelp starts HelpSequence, which enables the canvas and
 * collider, fades the backdrop in and shows the page controls. It waits until CloseHelp clears
 * isHold, then fades out and disables everything. The page buttons call SetHelpString.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class HelpScreenController : MonoBehaviour {

	public Canvas itsCanvas;
	public GameObject itsHelpControlls;
	public Image itsBackImage;
	public TextAsset[] itsHelpText = new TextAsset[4];
	public Text itsHelpField;
	public RectTransform itsPageCursor;
	public UiButtonSwitcher[] itsPageButton = new UiButtonSwitcher[4];
	
	private BoxCollider2D itsCollider;
	private string[] itsHelpString = new string[4];
	/// <summary>
	/// A value of -1 means no page has been shown yet, so the first opening selects page 0. Later
	/// openings keep the last page shown.
	/// </summary>
	private int itsHelpPage = -1;
	
	private float itsBackAlpha;
	private bool isHold;
	private bool isActive;
	

	private void Start(){
		itsCollider = GetComponent<BoxCollider2D>();
		itsHelpString[0] = itsHelpText[0].text;
		itsHelpString[1] = itsHelpText[1].text;
		itsHelpString[2] = itsHelpText[2].text;
		itsHelpString[3] = itsHelpText[3].text;
	}
	
	
	
	private IEnumerator HelpSequence(){
		
		isHold = true;
		itsCollider.enabled = true;
		itsCanvas.enabled = true;

		if( itsHelpPage < 0 ){ SetHelpString(0); }
		itsBackAlpha = 0;
		// Alpha rises by 5 per second and reaches 0.95 in about 0.19 seconds; it is then clamped
		// to exactly 0.95.
		while( itsBackAlpha < 0.95f ){
			itsBackImage.color = new Color( 1, 1, 1, itsBackAlpha );
			itsBackAlpha += 5.0f*Time.deltaTime;
			yield return null;
		}
		itsBackAlpha = 0.95f;
		itsBackImage.color = new Color( 1, 1, 1, itsBackAlpha );

		yield return new WaitForSeconds(0.1f);
		itsHelpControlls.SetActive( true );

		while( isHold ){
			yield return new WaitForSeconds(0.1f);
		}
		
		itsHelpControlls.SetActive( false );
		yield return new WaitForSeconds(0.1f);

		while( 0 < itsBackAlpha ){
			itsBackImage.color = new Color( 1, 1, 1, itsBackAlpha );
			itsBackAlpha -= 5.0f*Time.deltaTime;
			yield return null;
		}
		itsBackAlpha = 0;
		itsBackImage.color = new Color( 1, 1, 1, itsBackAlpha );
		
		itsCollider.enabled = false;
		itsCanvas.enabled = false;

		isActive = false;
	}
	
	
	
	public void PageMove1(){ SetHelpString(0); }
	public void PageMove2(){ SetHelpString(1); }
	public void PageMove3(){ SetHelpString(2); }
	public void PageMove4(){ SetHelpString(3); }
	
	
	
	private void SetHelpString( int thePage ){
		if( thePage != itsHelpPage ){
			itsHelpField.text = itsHelpString[thePage];
			float tZ = itsPageCursor.position.z;
			// The cursor x is page×3.75−8.75, so page 0 gives −8.75 and page 3 gives 2.5.
			itsPageCursor.position = new Vector3( thePage*3.75f - 8.75f, -7.375f, tZ );
			// The previous page's button is re-enabled and the current page's button is disabled.
			if( 0 <= itsHelpPage ){ itsPageButton[itsHelpPage].SetInteractable(true); }
			itsPageButton[thePage].SetInteractable(false);
			itsHelpPage = thePage;
		}
		return;
	}
	
	
	
	public void OpenHelp(){
		// isActive is cleared only at the end of HelpSequence, so calls while the overlay is open
		// or fading are ignored.
		if( ! isActive ){
			isActive = true;
			StartCoroutine( "HelpSequence" );
		}
		return;
	}
	
	
	
	public void CloseHelp(){
		if( isHold ){
			isHold = false;
		}
		return;
	}

}
