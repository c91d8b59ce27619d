// Stand-in for the Unity engine, which can't be had here: MonoBehaviour, coroutines, simulated time
// and the frame loop that the host drives. Not the engine's own code.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool isAwake;
        internal bool isStarted;
        internal List<Coroutine> itsCoroutines = new List<Coroutine>();

        /// <summary>
        /// Runs the named method to its first yield at once.
        /// </summary>
        public void StartCoroutine(string theMethodName)
        {
            // Returns nothing here, where Unity returns the started Coroutine.
            StartCoroutine((IEnumerator)PlayerLoop.FindMethod(GetType(), theMethodName).Invoke(this, null));
        }

        internal void StartCoroutine(IEnumerator theRoutine)
        {
            Coroutine theCoroutine = new Coroutine(theRoutine);
            itsCoroutines.Add(theCoroutine);
            theCoroutine.Step();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine theCoroutine in itsCoroutines)
            {
                theCoroutine.isDone = true;
            }
            itsCoroutines.Clear();
        }

        public static void print(object theMessage)
        {
            System.Console.WriteLine(theMessage);
        }

        internal override Component CloneTo(GameObject theOwner)
        {
            MonoBehaviour theClone = (MonoBehaviour)base.CloneTo(theOwner);
            theClone.isAwake = false;
            theClone.isStarted = false;
            theClone.itsCoroutines = new List<Coroutine>();
            return theClone;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float itsSeconds;

        public WaitForSeconds(float theSeconds)
        {
            itsSeconds = theSeconds;
        }
    }

    internal sealed class Coroutine
    {
        private readonly IEnumerator itsRoutine;
        private int itsResumeFrame;
        private double itsResumeTime;
        internal bool isDone;

        internal Coroutine(IEnumerator theRoutine)
        {
            itsRoutine = theRoutine;
        }

        /// <summary>
        /// Due on the next frame, or for WaitForSeconds on the first frame at or after its time.
        /// </summary>
        internal bool isDue => itsResumeFrame <= Time.frameCount && itsResumeTime <= Time.itsTime + 1e-6;

        internal void Step()
        {
            if (itsRoutine.MoveNext() == false)
            {
                isDone = true;
                return;
            }
            itsResumeFrame = Time.frameCount + 1;
            // Any yielded value other than WaitForSeconds, a nested routine included, resumes on
            // the next frame here; Unity waits for a yielded routine or Coroutine to finish.
            itsResumeTime = itsRoutine.Current is WaitForSeconds theWait ? Time.itsTime + theWait.itsSeconds : 0;
        }
    }

    public static class Time
    {
        internal static double itsTime;

        /// <summary>
        /// Fixed at 0.02 here, and each Step advances time by exactly that, where Unity measures
        /// real frame time.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float time => (float)itsTime;
        public static int frameCount { get; private set; }

        internal static void NextFrame()
        {
            frameCount++;
            itsTime = frameCount * 0.02;
        }
    }

    /// <summary>
    /// The frame loop: the host builds the scene, calls Begin once, then Step for each frame.
    /// </summary>
    public static class PlayerLoop
    {
        private static bool isPlaying;
        private static readonly Dictionary<(System.Type, string), MethodInfo> itsMethods = new Dictionary<(System.Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(System.Type theType, string theName)
        {
            if (itsMethods.TryGetValue((theType, theName), out MethodInfo theMethod) == false)
            {
                theMethod = theType.GetMethod(theName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                itsMethods[(theType, theName)] = theMethod;
            }
            return theMethod;
        }

        internal static object Call(MonoBehaviour theBehaviour, string theName)
        {
            return FindMethod(theBehaviour.GetType(), theName)?.Invoke(theBehaviour, null);
        }

        /// <summary>
        /// Wakes every object of the built scene that is active.
        /// </summary>
        public static void Begin()
        {
            isPlaying = true;
            foreach (GameObject theObject in GameObject.itsAll.ToArray())
            {
                if (theObject.transform.parent == null)
                {
                    Wake(theObject);
                }
            }
        }

        internal static void Wake(GameObject theObject)
        {
            if (isPlaying == false || theObject.activeInHierarchy == false)
            {
                return;
            }
            foreach (Component theComponent in theObject.itsComponents.ToArray())
            {
                if (theComponent is MonoBehaviour theBehaviour && theBehaviour.isAwake == false)
                {
                    theBehaviour.isAwake = true;
                    Call(theBehaviour, "Awake");
                }
            }
            foreach (Transform theChild in theObject.transform.itsChildren.ToArray())
            {
                Wake(theChild.gameObject);
            }
        }

        /// <summary>
        /// One frame: Start where it has not run, then Update, then the coroutines that are due.
        /// </summary>
        public static void Step()
        {
            // Only Start, Update and coroutines run in a frame here; Unity also calls FixedUpdate
            // and LateUpdate.
            Time.NextFrame();
            List<MonoBehaviour> theBehaviours = new List<MonoBehaviour>();
            foreach (GameObject theObject in GameObject.itsAll)
            {
                foreach (Component theComponent in theObject.itsComponents)
                {
                    if (theComponent is MonoBehaviour theBehaviour && theBehaviour.isAwake)
                    {
                        theBehaviours.Add(theBehaviour);
                    }
                }
            }
            foreach (MonoBehaviour theBehaviour in theBehaviours)
            {
                if (IsRunning(theBehaviour) && theBehaviour.isStarted == false)
                {
                    theBehaviour.isStarted = true;
                    if (Call(theBehaviour, "Start") is IEnumerator theRoutine)
                    {
                        theBehaviour.StartCoroutine(theRoutine);
                    }
                }
            }
            foreach (MonoBehaviour theBehaviour in theBehaviours)
            {
                if (IsRunning(theBehaviour) && theBehaviour.isStarted)
                {
                    Call(theBehaviour, "Update");
                }
            }
            foreach (MonoBehaviour theBehaviour in theBehaviours)
            {
                foreach (Coroutine theCoroutine in theBehaviour.itsCoroutines.ToArray())
                {
                    if (theCoroutine.isDone == false && theCoroutine.isDue)
                    {
                        theCoroutine.Step();
                    }
                }
                theBehaviour.itsCoroutines.RemoveAll(c => c.isDone);
            }
        }

        private static bool IsRunning(MonoBehaviour theBehaviour)
        {
            return theBehaviour && theBehaviour.enabled && theBehaviour.gameObject.activeInHierarchy;
        }
    }
}
