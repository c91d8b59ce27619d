// Stand-in for the Unity engine, which can't be had here: the object and component model with
// only the members that the game's scripts and the host call. Not the engine's own code.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool isDestroyed;

        public string name { get; set; } = "";

        /// <summary>
        /// True while the object exists and has not been destroyed.
        /// </summary>
        public static implicit operator bool(Object theObject)
        {
            return !(theObject is null) && !theObject.isDestroyed;
        }

        public static bool operator ==(Object theLeft, Object theRight)
        {
            bool isLeft = theLeft;
            bool isRight = theRight;
            return (isLeft || isRight) ? ReferenceEquals(theLeft, theRight) : true;
        }

        public static bool operator !=(Object theLeft, Object theRight)
        {
            return !(theLeft == theRight);
        }

        public override bool Equals(object theOther)
        {
            return ReferenceEquals(this, theOther);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Clones the object with its components and children and wakes the clone at once.
        /// </summary>
        public static GameObject Instantiate(GameObject theOriginal, Vector3 thePosition, Quaternion theRotation)
        {
            // Unlike Unity, the clone keeps the original's name with no "(Clone)" suffix, and the
            // rotation argument is ignored.
            GameObject theClone = theOriginal.Clone(null);
            theClone.transform.position = thePosition;
            PlayerLoop.Wake(theClone);
            return theClone;
        }

        /// <summary>
        /// Destroying an object destroys its components; an awake behaviour gets OnDestroy.
        /// </summary>
        public static void Destroy(Object theObject)
        {
            // Destruction takes effect at once here, while Unity defers it to the end of the
            // current frame.
            if (theObject is GameObject theGameObject)
            {
                foreach (Component theOwned in theGameObject.itsComponents.ToArray())
                {
                    Destroy(theOwned);
                }
            }
            if (theObject is Component theComponent)
            {
                theComponent.gameObject.itsComponents.Remove(theComponent);
            }
            if (theObject is MonoBehaviour theBehaviour && theBehaviour.isAwake)
            {
                PlayerLoop.Call(theBehaviour, "OnDestroy");
            }
            theObject.isDestroyed = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> itsAll = new List<GameObject>();
        internal readonly List<Component> itsComponents = new List<Component>();
        private bool itsActiveSelf = true;

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; private set; }

        public GameObject(string theName)
        {
            name = theName;
            transform = AddComponent<Transform>();
            itsAll.Add(this);
        }

        public bool activeInHierarchy => itsActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// A component that has never been awake wakes on its object's first activation.
        /// </summary>
        public void SetActive(bool theValue)
        {
            // No OnEnable or OnDisable is sent on a change of state here, unlike Unity.
            itsActiveSelf = theValue;
            PlayerLoop.Wake(this);
        }

        /// <summary>
        /// Adds without waking: the scene is built first, then PlayerLoop.Begin wakes it. A
        /// RectTransform takes the place of the plain Transform.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            // Unity, by contrast, runs Awake on an added behaviour at once when its object is
            // active in a playing scene.
            T theComponent = new T();
            if (theComponent is Transform theTransform && transform != null)
            {
                itsComponents.Remove(transform);
                transform = theTransform;
            }
            theComponent.gameObject = this;
            itsComponents.Add(theComponent);
            return theComponent;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component theComponent in itsComponents)
            {
                if (theComponent is T theMatch)
                {
                    return theMatch;
                }
            }
            return null;
        }

        public static GameObject Find(string theName)
        {
            return itsAll.Find(o => o.name == theName && o.activeInHierarchy);
        }

        internal GameObject Clone(Transform theParent)
        {
            GameObject theClone = new GameObject(name) { tag = tag, itsActiveSelf = itsActiveSelf };
            theClone.itsComponents.Clear();
            foreach (Component theComponent in itsComponents)
            {
                Component theCopy = theComponent.CloneTo(theClone);
                if (theCopy is Transform theTransform)
                {
                    theClone.transform = theTransform;
                    theTransform.itsChildren = new List<Transform>();
                    theTransform.itsParent = theParent;
                    theParent?.itsChildren.Add(theTransform);
                }
            }
            foreach (Transform theChild in transform.itsChildren)
            {
                theChild.gameObject.Clone(theClone.transform);
            }
            return theClone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        public void SendMessage(string theMethodName, SendMessageOptions theOptions)
        {
            SendMessage(theMethodName, null, theOptions);
        }

        /// <summary>
        /// Calls the named method on every component of the object; nothing happens where none has it.
        /// </summary>
        public void SendMessage(string theMethodName, object theValue, SendMessageOptions theOptions)
        {
            // The options argument is ignored here; Unity logs an error under RequireReceiver when
            // no component has the method.
            foreach (Component theComponent in gameObject.itsComponents.ToArray())
            {
                MethodInfo theMethod = PlayerLoop.FindMethod(theComponent.GetType(), theMethodName);
                if (theMethod != null)
                {
                    theMethod.Invoke(theComponent, theMethod.GetParameters().Length == 0 ? null : new[] { theValue });
                }
            }
        }

        internal virtual Component CloneTo(GameObject theOwner)
        {
            Component theClone = (Component)MemberwiseClone();
            theClone.gameObject = theOwner;
            theOwner.itsComponents.Add(theClone);
            return theClone;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class Transform : Component
    {
        internal List<Transform> itsChildren = new List<Transform>();
        internal Transform itsParent;
        private Vector3 itsLocalPosition;

        public Transform parent => itsParent;

        public Vector3 position
        {
            // Parents only offset by position here; Unity also applies their rotation and scale.
            get { return itsParent == null ? itsLocalPosition : itsParent.position + itsLocalPosition; }
            set { itsLocalPosition = itsParent == null ? value : value - itsParent.position; }
        }

        /// <summary>
        /// Keeps the world position, as the engine does by default.
        /// </summary>
        public void SetParent(Transform theParent)
        {
            Vector3 thePosition = position;
            itsParent?.itsChildren.Remove(this);
            itsParent = theParent;
            itsParent?.itsChildren.Add(this);
            position = thePosition;
        }

        public Transform Find(string theName)
        {
            // Only a direct child with that exact name matches here; Unity's Find also takes a
            // path such as a/b.
            return itsChildren.Find(c => c.gameObject.name == theName);
        }
    }

    public class RectTransform : Transform
    {
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
