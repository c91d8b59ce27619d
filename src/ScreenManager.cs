/*
 * Tracks the window size against a standard size set on the component and shares the result
 * through static members. Awake records the base size, reduces it to its smallest whole-number
 * ratio and computes the aspect scale; the Start coroutine then polls the screen, pushes each new
 * scale to every ScreenManagerCamera and bumps a counter once a resize has settled. Static helpers
 * switch to full screen or resize the window, keeping multiples of that unit ratio.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenManager : MonoBehaviour
{
    public Vector2Int itsStandardSize;

    private static float itsAspectScale;

    private static int itsBaseWidth;
    private static int itsBaseHeight;

    private static int itsUnitWidth;
    private static int itsUnitHeight;

    private static int itsCurrentWidth;
    private static int itsCurrentHeight;

    private static int itsCheckCount = 0;

    private Camera itsCamera;
    private float itsCurrentAspect;
    private float itsBaseAspect;

    private void Awake()
    {
        itsCamera = GetComponent<Camera>();

        itsBaseWidth = itsStandardSize.x;
        itsBaseHeight = itsStandardSize.y;
        // Both aspects carry the same factor 90, so it cancels in the scale: 1920×1080 against
        // 1280×960 gives 1.333.
        itsBaseAspect = 90f * itsBaseWidth / itsBaseHeight;

        // For 1280×960 the divisor is 320, so the unit is 4×3.
        int gcm = GCM(itsBaseHeight, itsBaseWidth);
        itsUnitWidth = itsBaseWidth / gcm;
        itsUnitHeight = itsBaseHeight / gcm;

        itsCurrentWidth = itsStandardSize.x;
        itsCurrentHeight = itsStandardSize.y;

        SetupAspect();
    }

    private IEnumerator Start()
    {
        float theCheckInterval = 0.1f;
        float theCheckTime = float.PositiveInfinity;

        // A window smaller than half the base in either direction is reset to the base size,
        // windowed.
        if (Screen.width < itsBaseWidth / 2 || Screen.height < itsBaseHeight / 2)
        {
            ResetWindow();
        }

        while (true)
        {
            if (itsCurrentWidth != Screen.width || itsCurrentHeight != Screen.height)
            {
                itsCurrentWidth = Screen.width;
                itsCurrentHeight = Screen.height;
                SetupAspect();
                ScreenManagerCamera.ChangeAllAspect(itsAspectScale);
                // After a change polling speeds up to 0.05 s, and the size must stay put for 0.5 s
                // before the check count rises; SettingScreenController watches that count to
                // refresh its toggles.
                theCheckInterval = 0.05f;
                theCheckTime = Time.time + 0.5f;
            }
            else if (theCheckTime < Time.time)
            {
                itsCheckCount++;
                theCheckInterval = 0.1f;
                theCheckTime = float.PositiveInfinity;
            }

            yield return new WaitForSeconds(theCheckInterval);
        }
    }

    private void SetupAspect()
    {
        itsCurrentAspect = 90f * itsCurrentWidth / itsCurrentHeight;

        itsAspectScale = itsCurrentAspect / itsBaseAspect;

        // This object's camera is on only while the aspect differs from the base.
        if (itsAspectScale == 1f)
        {
            if (itsCamera)
            {
                itsCamera.enabled = false;
            }
        }
        else
        {
            if (itsCamera)
            {
                itsCamera.enabled = true;
            }
        }
    }

    public static int RefCheckCount()
    {
        return itsCheckCount;
    }

    public static float GetAspectScale()
    {
        return itsAspectScale;
    }

    public static Vector2Int GetCurrentSize()
    {
        return new Vector2Int(itsCurrentWidth, itsCurrentHeight);
    }

    public static bool RefFullScreen()
    {
        return Screen.fullScreen;
    }

    public static void FullScreenWindow(int theFitScale = 0)
    {
        switch(theFitScale)
        {
            case -1:
                {
                    int theWidth = Screen.currentResolution.width;
                    int theHeigth = Screen.currentResolution.height;
                    Screen.SetResolution(theWidth, theHeigth, true);
                    break;
                }
            case 0:
                Screen.SetResolution(itsBaseWidth, itsBaseHeight, true);
                break;
            default:
                {
                    int theWidth = Screen.currentResolution.width;
                    int theHeigth = Screen.currentResolution.height;
                    int theMod;
                    if ((1f * theWidth / theHeigth) / (1f * itsBaseWidth / itsBaseHeight) > 1f)
                    {
                        // On a wider screen height limits the size: 1920×1080 with a 4×3 unit
                        // gives 1080 / 3 = 360, rounded down to a multiple of the fit scale, so
                        // fit scale 1 yields 1440×1080.
                        theMod = theHeigth / itsUnitHeight / theFitScale * theFitScale;
                    }
                    else
                    {
                        theMod = theWidth / itsUnitWidth / theFitScale * theFitScale;
                    }
                    Screen.SetResolution(itsUnitWidth * theMod, itsUnitHeight * theMod, true);
                    break;
                }
        }
    }

    public static void ResizeWindow(Vector2Int theValue)
    {
        Screen.SetResolution(theValue.x, theValue.y, false);
    }

    public static void ResetWindow()
    {
        Screen.SetResolution(itsBaseWidth, itsBaseHeight, false);
    }

    public static void FitWindow(int theFitScale = 1)
    {
        if (itsAspectScale != 1f || 1 < theFitScale)
        {
            // The limiting side picks the multiple: a 1000×600 window has scale 1.25, so 600 / 3 =
            // 200 gives 800×600.
            int theMod = 1f < itsAspectScale ? itsCurrentHeight / itsUnitHeight : itsCurrentWidth / itsUnitWidth;
            theMod = theMod / theFitScale * theFitScale;
            Screen.SetResolution(itsUnitWidth * theMod, itsUnitHeight * theMod, Screen.fullScreen);
        }
    }

    /// <summary>
    /// Euclid's algorithm, first swapping so w holds the smaller value.
    /// </summary>
    private static int GCM(int w, int n)
    {
        int ret = 0;
        if (n < w)
        {
            int t = w;
            w = n;
            n = t;
        }
        int m = n % w;
        if (0 < m)
        {
            ret = GCM(m, w);
        }
        else
        {
            ret = w;
        }
        return ret;
    }
}
