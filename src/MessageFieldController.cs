/*
 * Shows a status message and clears it after 10 seconds. Each SetMessage restarts the timer, and
 * on the first day of the year a greeting appears at start.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


public class MessageFieldController : MonoBehaviour {

	private Text itsTextField;


	private void Start(){
		itsTextField = GetComponent<Text> ();
		if( System.DateTime.Now.DayOfYear == 1 ){
			itsTextField.text = "A Happy New Year";
		}
		StartCoroutine ( "MessageSequence" );
		return;
	}
	
	
	
	public void SetMessage( string theMessage ){
		itsTextField.text = theMessage;
		StopAllCoroutines ();
		StartCoroutine ( "MessageSequence" );
		return;
	}
	
	
	
	private IEnumerator MessageSequence(){
		yield return new WaitForSeconds (10);
		itsTextField.text = "";
	}
	
}
