// Stand-in for the Unity engine, which can't be had here: the UI controls, their events and the
// part of the event system that presses a control by name. Not the engine's own code.
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private UnityAction itsCalls;

        public void AddListener(UnityAction call) => itsCalls += call;

        public void Invoke() => itsCalls?.Invoke();
    }

    public class UnityEvent<T0>
    {
        private UnityAction<T0> itsCalls;

        public void AddListener(UnityAction<T0> call) => itsCalls += call;

        public void Invoke(T0 arg0) => itsCalls?.Invoke(arg0);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : Behaviour
    {
        public string text { get; set; } = "";
    }

    public class Image : Behaviour
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        private bool itsIsOn;

        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

        public bool isOn
        {
            get { return itsIsOn; }
            set
            {
                if (itsIsOn != value)
                {
                    itsIsOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public void SetIsOnWithoutNotify(bool value) => itsIsOn = value;
    }

    public class Slider : Selectable
    {
        private float itsValue;

        public float maxValue { get; set; } = 1;
        public bool wholeNumbers { get; set; }

        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

        public float value
        {
            get { return itsValue; }
            set
            {
                float theValue = Fit(value);
                if (itsValue != theValue)
                {
                    itsValue = theValue;
                    onValueChanged.Invoke(theValue);
                }
            }
        }

        public void SetValueWithoutNotify(float value) => itsValue = Fit(value);

        private float Fit(float theValue)
        {
            // The lower bound is always 0 here; Unity clamps to minValue.
            theValue = System.Math.Clamp(theValue, 0, maxValue);
            return wholeNumbers ? (float)System.Math.Round(theValue) : theValue;
        }
    }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.UI;

    public static class EventSystem
    {
        /// <summary>
        /// Clicks the named control: an active, interactable Button fires onClick, a Toggle flips
        /// isOn. False when there is no such control or it can't be clicked.
        /// </summary>
        public static bool Press(string theName)
        {
            GameObject theTarget = GameObject.Find(theName);
            Button theButton = theTarget?.GetComponent<Button>();
            Toggle theToggle = theTarget?.GetComponent<Toggle>();
            // Only interactable is checked here; Unity's Button and Toggle also ignore a click
            // when the component is disabled.
            if (theButton != null && theButton.interactable)
            {
                theButton.onClick.Invoke();
                return true;
            }
            if (theToggle != null && theToggle.interactable)
            {
                theToggle.isOn = !theToggle.isOn;
                return true;
            }
            return false;
        }
    }
}
