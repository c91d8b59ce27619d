/*
 * Relays the dispatcher's calls on a hovered object either to the delegates given to SetDelegate
 * or, until that is called, as SendMessage calls named MouseClick, MouseStay, MouseEnter,
 * MouseExit and MouseHold to components on the same GameObject, with no receiver required. Each
 * kind of call is gated by its public flag, and itsTargetType is the cursor type the dispatcher
 * reads back.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MouseClickReceiver : MonoBehaviour
{
    public bool isEnterMessageEnable = false;
    public bool isStayMessageEnable = false;
    public bool isRightClickEnable = false;
    public bool isHoldMessageEnable = false;

    /// <summary>
    /// Changed from outside, for example by UiButtonSwitcher, to switch the cursor as a button
    /// becomes usable or not.
    /// </summary>
    public int itsTargetType = 0;

    private System.Action<int> itsMouseClickSignal;
    private System.Action itsMouseStaySignal;
    private System.Action<bool> itsMouseEnterSignal;
    private System.Action<int> itsMouseHoldSignal;

    private bool isUseDelegate = false;

    public void SetDelegate(System.Action<int> theMouseClickSignal, System.Action theMouseStaySignal, System.Action<bool> theMouseEnterSignal, System.Action<int> theMouseHoldSignal)
    {
        if(theMouseClickSignal == null)
        {
            itsMouseClickSignal = new System.Action<int>(DummyAction);
        }
        else
        {
            itsMouseClickSignal = theMouseClickSignal;
        }

        // A missing stay, enter or hold delegate turns its flag off so the unset delegate is never
        // called; a given one leaves the flag as set in the inspector.
        if(theMouseStaySignal == null)
        {
            isStayMessageEnable = false;
        }
        else
        {
            itsMouseStaySignal = theMouseStaySignal;
        }

        if(theMouseEnterSignal == null)
        {
            isEnterMessageEnable = false;
        }
        else
        {
            itsMouseEnterSignal = theMouseEnterSignal;
        }

        if (theMouseHoldSignal == null)
        {
            isHoldMessageEnable = false;
        }
        else
        {
            itsMouseHoldSignal = theMouseHoldSignal;
        }
        
        isUseDelegate = true;
    }

    public void MouseButton(int theButton)
    {
        // Left clicks, 0 and double-click 10, always pass; right clicks, 1 and 11, pass only when
        // right-click is enabled.
        if ( theButton == 0 || theButton == 10 || isRightClickEnable)
        {
            if (isUseDelegate)
            {
                itsMouseClickSignal(theButton);
            }
            else
            {
                SendMessage("MouseClick", theButton, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public int MouseOver()
    {
        // Fires only if this flag and the dispatcher's stay flag are both on, since the dispatcher
        // calls this only when its own flag is set.
        if (isStayMessageEnable)
        {
            if (isUseDelegate)
            {
                itsMouseStaySignal();
            }
            else
            {
                SendMessage("MouseStay", SendMessageOptions.DontRequireReceiver);
            }
        }
        return itsTargetType;
    }

    public int MouseIn()
    {
        if (isEnterMessageEnable)
        {
            if (isUseDelegate)
            {
                itsMouseEnterSignal(true);
            }
            else
            {
                SendMessage("MouseEnter", SendMessageOptions.DontRequireReceiver);
            }
        }
        return itsTargetType;
    }

    public void MouseOut()
    {
        if (isEnterMessageEnable)
        {
            if (isUseDelegate)
            {
                itsMouseEnterSignal(false);
            }
            else
            {
                SendMessage("MouseExit", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public void MouseHold(int theButton)
    {
        if (isHoldMessageEnable)
        {
            if (isUseDelegate)
            {
                itsMouseHoldSignal(theButton);
            }
            else
            {
                SendMessage("MouseHold", theButton, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public int RefTargetType()
    {
        return itsTargetType;
    }

    private void DummyAction(int theValue)
    {

    }
}
