using UnityEngine;

using UnityEngine.UI;

/// <summary>
/// Keeps the receiver's cursor type matching whether the toggle can be clicked, and sets the toggle
/// without firing its onValueChanged.
/// </summary>
public class UiToggleSwitcher : MonoBehaviour
{
    public int itsOnCursor = 0;
    public int itsOffCursor;

    private Toggle itsToggle;
    private MouseClickReceiver itsMouseClickReceiver;

    private void Awake()
    {
        // Setup may already have run if SetIsOn or SetInteractable was called first; the cursor
        // type is set here only when it has not.
        if (itsToggle == false)
        {
            Setup();

            if (itsMouseClickReceiver)
            {
                itsMouseClickReceiver.itsTargetType = itsToggle.interactable ? itsOnCursor : itsOffCursor;
            }
        }
    }

    public void SetIsOn(bool theValue)
    {
        if (itsToggle == false)
        {
            Setup();
        }

        itsToggle.SetIsOnWithoutNotify(theValue);
    }

    public void SetInteractable(bool theValue)
    {
        if (itsToggle == false)
        {
            Setup();
        }

        itsToggle.interactable = theValue;

        if (itsMouseClickReceiver)
        {
            itsMouseClickReceiver.itsTargetType = theValue ? itsOnCursor : itsOffCursor;
        }
    }

    public bool RefIsOn()
    {
        return itsToggle.isOn;
    }

    public void Setup()
    {
        itsToggle = GetComponent<Toggle>();
        itsMouseClickReceiver = GetComponent<MouseClickReceiver>();
    }
}
