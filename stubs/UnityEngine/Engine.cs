// Stand-in for the Unity engine, which can't be had here: input, cameras, screen, 2D physics,
// prefs, application, audio, art and effects, with only the members that the game's scripts, the
// host and the tests call. Audio and art are plain placeholders that remember what was asked of
// them. Not the engine's own code.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly bool[] itsHeld = new bool[3];
        private static readonly int[] itsDownFrame = { -1, -1, -1 };

        /// <summary>
        /// In pixels, origin bottom left; the host sets it.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButton(int button) => itsHeld[button];

        public static bool GetMouseButtonDown(int button) => itsDownFrame[button] == Time.frameCount;

        /// <summary>
        /// The host's hand on the mouse: a button that goes down counts as down in the next frame.
        /// </summary>
        public static void SetMouseButton(int button, bool isHeld)
        {
            if (isHeld && itsHeld[button] == false)
            {
                itsDownFrame[button] = Time.frameCount + 1;
            }
            itsHeld[button] = isHeld;
        }
    }

    public class Camera : Behaviour
    {
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public float orthographicSize { get; set; } = 5;

        public static Camera main => GameObject.itsAll.Find(o => o.tag == "MainCamera" && o.activeInHierarchy)?.GetComponent<Camera>();

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3((position.x - rect.x * Screen.width) / (rect.width * Screen.width), (position.y - rect.y * Screen.height) / (rect.height * Screen.height), position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 theViewport = ScreenToViewportPoint(position);
            float theAspect = rect.width * Screen.width / (rect.height * Screen.height);
            Vector3 theCenter = transform.position;
            return new Vector3(theCenter.x + (2 * theViewport.x - 1) * orthographicSize * theAspect, theCenter.y + (2 * theViewport.y - 1) * orthographicSize, theCenter.z + position.z);
        }
    }

    /// <summary>
    /// The window; its size is kept with the prefs, so the next start opens at the last size.
    /// </summary>
    public static class Screen
    {
        public static int width => PlayerPrefs.GetInt("Screen.width", 640);
        public static int height => PlayerPrefs.GetInt("Screen.height", 480);
        public static bool fullScreen => PlayerPrefs.GetInt("Screen.fullScreen", 0) == 1;

        /// <summary>
        /// The display.
        /// </summary>
        public static Resolution currentResolution => new Resolution(1920, 1080);

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            PlayerPrefs.SetInt("Screen.width", width);
            PlayerPrefs.SetInt("Screen.height", height);
            PlayerPrefs.SetInt("Screen.fullScreen", fullscreen ? 1 : 0);
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);

        internal bool Contains(Vector2 thePoint)
        {
            Vector3 theCenter = transform.position;
            return Mathf.Abs(thePoint.x - theCenter.x) <= size.x / 2 && Mathf.Abs(thePoint.y - theCenter.y) <= size.y / 2;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        /// <summary>
        /// A point test, as the zero direction makes it: the enabled box on an active object that
        /// holds the point, the one nearest the camera (lowest z) when several do.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            BoxCollider2D theHit = null;
            foreach (GameObject theObject in GameObject.itsAll)
            {
                BoxCollider2D theBox = theObject.GetComponent<BoxCollider2D>();
                if (theBox != null && theBox.enabled && theObject.activeInHierarchy && theBox.Contains(origin)
                    && (theHit == null || theBox.transform.position.z < theHit.transform.position.z))
                {
                    theHit = theBox;
                }
            }
            return new RaycastHit2D { collider = theHit };
        }
    }

    /// <summary>
    /// Kept as key=value lines in a file under Application.persistentDataPath, written at each set.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, int> itsValues;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "prefs");

        private static Dictionary<string, int> Values()
        {
            if (itsValues == null)
            {
                itsValues = new Dictionary<string, int>();
                if (File.Exists(FilePath))
                {
                    foreach (string theLine in File.ReadAllLines(FilePath))
                    {
                        int theSplit = theLine.LastIndexOf('=');
                        itsValues[theLine.Substring(0, theSplit)] = int.Parse(theLine.Substring(theSplit + 1));
                    }
                }
            }
            return itsValues;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values().TryGetValue(key, out int theValue) ? theValue : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            List<string> theLines = new List<string>();
            foreach (KeyValuePair<string, int> thePair in itsValues)
            {
                theLines.Add(thePair.Key + "=" + thePair.Value);
            }
            File.WriteAllLines(FilePath, theLines);
        }
    }

    public static class Application
    {
        public static bool isEditor => false;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath => Path.Combine(System.Environment.GetEnvironmentVariable("HOME") ?? "", ".config", "unity3d", "Host");

        public static event System.Action quitting;

        public static void Quit()
        {
            quitting?.Invoke();
        }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// The last one-shot sound and its volume, remembered for the screen.
        /// </summary>
        public AudioClip lastOneShot { get; private set; }
        public float lastOneShotVolume { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            lastOneShot = clip;
            lastOneShotVolume = volumeScale;
        }
    }

    public class Sprite : Object
    {
    }

    public class Texture2D : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// How many times any particle system has played.
        /// </summary>
        public static int playCount { get; private set; }

        public void Play() => playCount++;
    }

    public class Canvas : Behaviour
    {
    }

    public static class Cursor
    {
        /// <summary>
        /// The cursor last set, remembered for the screen; null is the system's own.
        /// </summary>
        public static Texture2D texture { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Cursor.texture = texture;
        }
    }
}
