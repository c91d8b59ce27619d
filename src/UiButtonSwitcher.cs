/*
 * Keeps a Button's interactable state and the sibling MouseClickReceiver's cursor type in step, so
 * a disabled button shows itsOffCursor.
 */
using UnityEngine;

using UnityEngine.UI;

public class UiButtonSwitcher : MonoBehaviour
{
    public int itsOnCursor = 0;
    public int itsOffCursor;

    private Button itsButton;
    private MouseClickReceiver itsMouseClickReceiver;

    private void Awake()
    {
        // SetInteractable may run before Awake and call Setup itself; Awake then leaves the type
        // alone, and otherwise sets it from the button's inspector state.
        if (itsButton == false)
        {
            Setup();

            if (itsMouseClickReceiver)
            {
                itsMouseClickReceiver.itsTargetType = itsButton.interactable ? itsOnCursor : itsOffCursor;
            }
        }
    }

    public void SetInteractable(bool theValue)
    {
        if (itsButton == false)
        {
            Setup();
        }

        itsButton.interactable = theValue;

        if (itsMouseClickReceiver)
        {
            itsMouseClickReceiver.itsTargetType = theValue ? itsOnCursor : itsOffCursor;
        }
    }

    public void Setup()
    {
        itsButton = GetComponent<Button>();
        itsMouseClickReceiver = GetComponent<MouseClickReceiver>();
    }
}
