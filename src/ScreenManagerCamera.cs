/*
 * Letterboxes or pillarboxes the camera it sits on so the picture keeps the standard aspect
 * ScreenManager computes, while keeping the camera's own sub-rectangle inside that area. Instances
 * register in a static table in Awake, and ChangeAllAspect, called by ScreenManager, reapplies the
 * scale to each one.
 */
using UnityEngine;

public class ScreenManagerCamera:MonoBehaviour
{
    /// <summary>
    /// Room for 10 cameras at once; a destroyed instance leaves the table.
    /// </summary>
    private static ScreenManagerCamera[] itsInstances = new ScreenManagerCamera[10];
    private static int itsInstanceCount = 0;

    private Camera itsCamera;
    private Rect itsCameraRect;
    private Rect itsBaseRect;

    private float itsAspectScale;

    private void Awake()
    {
        itsInstances[itsInstanceCount] = this;
        itsInstanceCount++;

        itsCamera = GetComponent<Camera>();
        itsCameraRect = itsCamera.rect;
        itsBaseRect = itsCameraRect;
    }

    private void OnDestroy()
    {
        // The last instance moves into the freed slot, so the table stays packed.
        int theIndex = System.Array.IndexOf(itsInstances, this);
        if (0 <= theIndex)
        {
            itsInstanceCount--;
            itsInstances[theIndex] = itsInstances[itsInstanceCount];
            itsInstances[itsInstanceCount] = null;
        }
    }

    private void Start()
    {
        // Reads the current scale so a camera created after a resize starts out matching.
        itsAspectScale = ScreenManager.GetAspectScale();

        ChangeAspect(itsAspectScale);
    }

    public void ChangeRect(Rect theValue)
    {
        // The new rectangle is taken relative to the fitted area and applied at once with the last
        // scale.
        itsBaseRect = theValue;
        ChangeAspect(itsAspectScale);
    }

    public static void ChangeAllAspect(float theScale)
    {
        if (0 < itsInstanceCount)
        {
            for (int i = 0; i < itsInstanceCount; i++)
            {
                itsInstances[i].ChangeAspect(theScale);
            }
        }
    }

    private void ChangeAspect(float theScale)
    {
        itsAspectScale = theScale;

        if (itsAspectScale == 1f)
        {
            itsCameraRect = itsBaseRect;
        }
        else
        {

            // A wider window narrows the viewport and centres it: scale 1.333 gives width 0.75 at
            // x 0.125; a taller one at 0.8 gives height 0.8 at y 0.1.
            if (1f < itsAspectScale)
            {
                itsCameraRect.y = 0f;
                itsCameraRect.height = 1f;
                itsCameraRect.width = 1f / itsAspectScale;
                itsCameraRect.x = (1f - itsCameraRect.width) / 2f;
            }
            else
            {
                itsCameraRect.x = 0f;
                itsCameraRect.width = 1f;
                itsCameraRect.height = itsAspectScale;
                itsCameraRect.y = (1f - itsCameraRect.height) / 2f;
            }

            // A base rect of (0.5, 0, 0.5, 1) at scale 1.333 lands at x 0.5 with width 0.375.
            if (itsBaseRect != new Rect(0, 0, 1, 1))
            {
                itsCameraRect.x += itsBaseRect.x * itsCameraRect.width;
                itsCameraRect.y += itsBaseRect.y * itsCameraRect.height;
                itsCameraRect.width *= itsBaseRect.width;
                itsCameraRect.height *= itsBaseRect.height;
            }
        }

        itsCamera.rect = itsCameraRect;
    }

}
