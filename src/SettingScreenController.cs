/*
 * Runs the settings overlay: OpenSetting starts one SettingSequence, which fades a backdrop in,
 * shows the controls and keeps the window-size toggles in step with the screen until CloseSetting,
 * then saves the volume, fades out and allows reopening. Toggles 0 to 3 match the four windowed
 * sizes in the shared table and toggle 4 is full screen. Slider changes set the volume live and
 * play a looping test sound while the left button stays down.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SettingScreenController : MonoBehaviour
{
    public UiToggleSwitcher[] itsWindowSizeToggle = new UiToggleSwitcher[5];

    public Canvas itsCanvas;
    public GameObject itsSettingControlls;
    public Image itsBackImage;
    public Slider itsAudioVolumeSlider;
    public Text itsMessageText;

    private AudioVolumeManager itsAudioVolumeManager;
    private LoopAudio itsLoopAudio;
    private BoxCollider2D itsCollider;
    private float itsBackAlpha;
    private bool isHold;
    private bool isActive;
    private bool isAudioTestOn;

    private static Vector2Int[] itsWindowSizeTable;

    private void Awake()
    {
        if (itsWindowSizeTable == null)
        {
            itsWindowSizeTable = new Vector2Int[4];
            itsWindowSizeTable[0] = new Vector2Int( 640,  480);
            itsWindowSizeTable[1] = new Vector2Int( 800,  600);
            itsWindowSizeTable[2] = new Vector2Int(1020,  765);
            itsWindowSizeTable[3] = new Vector2Int(1280,  960);
        }
    }

    private void Start()
    {
        itsAudioVolumeManager = GetComponent<AudioVolumeManager>();
        itsLoopAudio = GetComponent<LoopAudio>();
        itsCollider = GetComponent<BoxCollider2D>();
    }

    private IEnumerator SettingSequence()
    {
        isHold = true;

        itsCollider.enabled = true;
        itsCanvas.enabled = true;

        // Sets the slider from the stored position without firing its callback, so opening the
        // screen does not start the test sound.
        itsAudioVolumeSlider.SetValueWithoutNotify(itsAudioVolumeManager.RefVolumePosition());

        itsBackAlpha = 0;
        // At 3 per second the backdrop reaches half opacity in about 0.17 s; the value is then
        // pinned at exactly 0.5.
        while (itsBackAlpha < 0.5f)
        {
            itsBackImage.color = new Color(1, 1, 1, itsBackAlpha);

            itsBackAlpha += 3f * Time.deltaTime;

            yield return null;
        }
        itsBackAlpha = 0.5f;
        itsBackImage.color = new Color(1, 1, 1, itsBackAlpha);

        yield return new WaitForSeconds(0.1f);

        itsSettingControlls.SetActive(true);

        SetupWindowToggles();
        // A larger check count means ScreenManager saw a resize settle, so the toggles are rebuilt
        // for the new size.
        int theCheckCount = ScreenManager.RefCheckCount();

        while (isHold)
        {
            int theNewCheckCount = ScreenManager.RefCheckCount();
            if (theCheckCount < theNewCheckCount)
            {
                SetupWindowToggles();
                theCheckCount = theNewCheckCount;
            }
            yield return new WaitForSeconds(0.1f);
        }

        itsSettingControlls.SetActive(false);

        itsAudioVolumeManager.SavePrefs();

        yield return new WaitForSeconds(0.1f);

        while (0 < itsBackAlpha)
        {
            itsBackImage.color = new Color(1, 1, 1, itsBackAlpha);

            itsBackAlpha -= 3f * Time.deltaTime;

            yield return null;
        }
        itsBackAlpha = 0;
        itsBackImage.color = new Color(1, 1, 1, itsBackAlpha);

        itsCollider.enabled = false;
        itsCanvas.enabled = false;

        isActive = false;
    }

    private void SetupWindowToggles()
    {
        // Every toggle is reset first; then only the current mode is shown on and made
        // non-interactive, so it cannot be picked again.
        itsWindowSizeToggle[0].SetIsOn(false);
        itsWindowSizeToggle[1].SetIsOn(false);
        itsWindowSizeToggle[2].SetIsOn(false);
        itsWindowSizeToggle[3].SetIsOn(false);
        itsWindowSizeToggle[4].SetIsOn(false);

        itsWindowSizeToggle[0].SetInteractable(true);
        itsWindowSizeToggle[1].SetInteractable(true);
        itsWindowSizeToggle[2].SetInteractable(true);
        itsWindowSizeToggle[3].SetInteractable(true);
        itsWindowSizeToggle[4].SetInteractable(true);

        if(ScreenManager.RefFullScreen())
        {
            itsWindowSizeToggle[4].SetIsOn(true);
            itsWindowSizeToggle[4].SetInteractable(false);

            itsMessageText.text = "";
        }
        else
        {
            Vector2Int theWindowSize = ScreenManager.GetCurrentSize();

            bool isSizeInTable = false;
            for (int i = 0; i < 4; i++)
            {
                if (itsWindowSizeTable[i] == theWindowSize)
                {
                    itsWindowSizeToggle[i].SetIsOn(true);
                    itsWindowSizeToggle[i].SetInteractable(false);
                    isSizeInTable = true;
                    break;
                }
            }
            // A windowed size outside the table leaves every toggle off and shows a label with the
            // size, such as 1366×768.
            itsMessageText.text = isSizeInTable ? "" : "設定外 " + theWindowSize.x + "×" + theWindowSize.y;
        }
    }

    public void ChangeAudioVolume(float theValue)
    {
        // The first change of a drag starts the test sound with a 0.25 s fade-in; later changes
        // only move the volume.
        if (isAudioTestOn == false)
        {
            itsLoopAudio.PlayAudio(0.25f);
            isAudioTestOn = true;
            StartCoroutine("AudioTestSequence");
        }
        itsAudioVolumeManager.SetVolumePosition(Mathf.RoundToInt(theValue));
    }

    /// <summary>
    /// Polls each frame until the left button is released, then fades the test sound out and lets
    /// the next change start it again.
    /// </summary>
    private IEnumerator AudioTestSequence()
    {
        while (Input.GetMouseButton(0)) yield return null;

        isAudioTestOn = false;
        itsLoopAudio.StopAudio(0.25f);
    }

    public void ResizeWindow(int theIndex)
    {
        // Acts only when the toggle has just been switched on, and turns it off at once;
        // SetupWindowToggles sets the real state after the resize settles.
        if (itsWindowSizeToggle[theIndex].RefIsOn())
        {
            itsWindowSizeToggle[theIndex].SetIsOn(false);

            if (Application.isEditor)
            {
                print("ResizeWindow " + theIndex);
            }
            else
            {
                ScreenManager.ResizeWindow(itsWindowSizeTable[theIndex]);
            }
        }
    }

    public void FullScreenWindow()
    {
        if (itsWindowSizeToggle[4].RefIsOn())
        {
            itsWindowSizeToggle[4].SetIsOn(false);

            if (Application.isEditor)
            {
                print("FullScreenWindow");
            }
            else
            {
                // Fit scale 1 picks the largest whole multiple of the unit ratio that fits the
                // display.
                ScreenManager.FullScreenWindow(1);
            }
        }
    }

    public void ResetWindow()
    {
        if(Application.isEditor)
        {
            print("ResetWindow");
        }
        else
        {
            ScreenManager.ResetWindow();
        }
    }

    public void OpenSetting()
    {
        if (isActive == false)
        {
            isActive = true;

            StartCoroutine("SettingSequence");
        }
    }

    public void CloseSetting()
    {
        // Only clears the hold flag; the running sequence notices within 0.1 s and closes the
        // screen.
        if (isHold)
        {
            isHold = false;
        }
    }

}
