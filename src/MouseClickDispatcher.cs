/*
 * Turns the cursor position into enter, stay, exit, click, double-click and hold calls on the
 * MouseClickReceiver under it, found each frame by a 2D point test through the main camera. One
 * receiver is tracked for hover and, separately, the receiver and code of the last press, so a
 * hold keeps reporting after the cursor leaves. The hovered receiver's target type drives the
 * cursor through MouseCursorManager and an optional delegate, sent only on change. Nothing is
 * dispatched until SetActive(true).
 */
using UnityEngine;

using UnityEngine.EventSystems;

public class MouseClickDispatcher : MonoBehaviour
{
    public bool isStayMessageEnable = false;
    public bool isHoldMessageEnable = false;

    public MouseCursorManager itsMouseCursorManager;

    private Camera itsCamera;
    private MouseClickReceiver itsCurrentReceiver;
    /// <summary>
    /// Starts at -1 so the first reported type, even 0, counts as a change.
    /// </summary>
    private int itsTargetType = -1;
    private Vector3 itsMousePosition = new Vector3(-1, -1, 0);
    private float itsMouseTime;
    private int itsMouseButton = -1;
    /// <summary>
    /// The code last sent on press, possibly 10 or 11 after a double click; -1 means no button is
    /// held.
    /// </summary>
    private int itsHoldButton = -1;
    private MouseClickReceiver itsHoldReceiver;
    /// <summary>
    /// Set by a press and cleared whenever the hovered target changes, so a double click needs both
    /// presses on one target.
    /// </summary>
    private bool itsStayFlag = false;

    private bool isActive = false;

    private System.Action<int> itsTypeChangeSignal;

    private readonly Rect itsUnitRect = new Rect(0,0,1,1);
    private readonly Vector2 itsZeroVector = Vector2.zero;

    private void Awake()
    {
        // A no-op default lets SetTargetType call the signal without checking for an unset
        // delegate.
        itsTypeChangeSignal = new System.Action<int>(DummyDelegate);
    }

    void Start()
    {
        itsCamera = Camera.main;
    }

    void Update()
    {
        // While inactive the hovered receiver gets its exit call and the cursor type falls back to
        // 0; hold state is left as it was.
        if (isActive == false)
        {
            if (itsCurrentReceiver)
            {
                itsCurrentReceiver.MouseOut();
                SetTargetType(0);
                itsCurrentReceiver = null;
            }
            return;
        }

        Vector3 theMousePosition = Input.mousePosition;

        RaycastHit2D theRaycast;
        // The raycast runs only while the cursor is inside the camera viewport; otherwise a
        // default hit with no collider is used, which counts as hovering nothing.
        if (itsUnitRect.Contains(itsCamera.ScreenToViewportPoint(theMousePosition)))
        {
            // A zero direction makes the raycast test only the point under the cursor.
            theRaycast = Physics2D.Raycast(itsCamera.ScreenToWorldPoint(Input.mousePosition), itsZeroVector);
        }
        else
        {
            theRaycast = new RaycastHit2D();
        }

        MouseClickReceiver theMouseTarget;
        if (theRaycast.collider)
        {
            theMouseTarget = theRaycast.collider.GetComponent<MouseClickReceiver>();
        }
        else
        {
            theMouseTarget = null;
        }

        if (theMouseTarget)
        {
            if (itsCurrentReceiver)
            {
                if (theMouseTarget != itsCurrentReceiver)
                {
                    itsCurrentReceiver.MouseOut();
                    itsCurrentReceiver = theMouseTarget;
                    SetTargetType(itsCurrentReceiver.MouseIn());
                    itsStayFlag = false;
                }
                else if (isStayMessageEnable)
                {
                    itsCurrentReceiver.MouseOver();
                }
            }
            else
            {
                itsCurrentReceiver = theMouseTarget;
                SetTargetType(itsCurrentReceiver.MouseIn());
                itsStayFlag = false;
            }

            int theTargetButton;
            // If both buttons go down in the same frame, only the left one is reported.
            if (Input.GetMouseButtonDown(0))
            {
                theTargetButton = 0;
            }
            else if (Input.GetMouseButtonDown(1))
            {
                theTargetButton = 1;
            }
            else
            {
                theTargetButton = -1;
            }

            if (0 <= theTargetButton)
            {
                float theModTime = Time.time;
                // A second press of the same button within 0.5 s, moving less than 3 pixels and on
                // the same target, is a double click: 10 is added, so button 0 becomes 10 and
                // button 1 becomes 11.
                if (theModTime < itsMouseTime + 0.5f && itsStayFlag && theTargetButton == itsMouseButton)
                {
                    if ((theMousePosition - itsMousePosition).magnitude < 3)
                    {
                        theTargetButton += 10;
                    }
                }

                theMouseTarget.MouseButton(theTargetButton);

                itsMousePosition = theMousePosition;
                itsMouseTime = theModTime;
                // Keeping only the base button lets a third quick press, say at 0, 0.3 and 0.6 s,
                // also arrive as 10, since it is compared with 0 and the time of the second press.
                itsMouseButton = theTargetButton % 10;
                itsStayFlag = true;
                itsHoldButton = theTargetButton;
                itsHoldReceiver = theMouseTarget;
            }
            else if(0 <= itsHoldButton)
            {
                // The modulo turns a double-click code back into the physical button to poll.
                if(Input.GetMouseButton(itsHoldButton % 10))
                {
                    if (isHoldMessageEnable)
                    {
                        itsHoldReceiver.MouseHold(itsHoldButton);
                    }
                }
                else
                {
                    itsHoldButton = -1;
                    itsHoldReceiver = null;
                }
            }

            // Re-read every frame so a receiver whose type changes while hovered, for example
            // through UiButtonSwitcher, updates the cursor.
            SetTargetType(itsCurrentReceiver.RefTargetType());
        }
        else
        {
            if (itsCurrentReceiver)
            {
                itsCurrentReceiver.MouseOut();
                SetTargetType(0);
                itsCurrentReceiver = null;
                itsStayFlag = false;
            }

            if (0 <= itsHoldButton)
            {
                if (Input.GetMouseButton(itsHoldButton % 10))
                {
                    if (isHoldMessageEnable)
                    {
                        itsHoldReceiver.MouseHold(itsHoldButton);
                    }
                }
                else
                {
                    itsHoldButton = -1;
                    itsHoldReceiver = null;
                }
            }
        }
    }

    private void SetTargetType(int theType)
    {
        if (theType != itsTargetType)
        {
            itsTargetType = theType;
            if (itsMouseCursorManager)
            {
                itsMouseCursorManager.SetCursor(itsTargetType);
            }
            itsTypeChangeSignal(itsTargetType);
        }
    }

    private void DummyDelegate(int theType)
    {

    }

    public void SetTypeChangeDelegate(System.Action<int> theDelegate)
    {
        itsTypeChangeSignal = theDelegate;
    }

    public void SetActive(bool theValue)
    {
        isActive = theValue;
    }
}
