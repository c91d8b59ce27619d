// Stand-in for the Unity engine, which can't be had here: the value types, math and random
// numbers that the game's scripts and the host call. Not the engine's own code.
namespace UnityEngine
{
    public record struct Vector2(float x, float y)
    {
        public static Vector2 zero => new Vector2(0, 0);

        public static implicit operator Vector2(Vector3 theValue) => new Vector2(theValue.x, theValue.y);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public float magnitude => (float)System.Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public record struct Vector2Int(int x, int y);

    public record struct Rect(float x, float y, float width, float height)
    {
        public bool Contains(Vector2 thePoint)
        {
            return x <= thePoint.x && thePoint.x < x + width && y <= thePoint.y && thePoint.y < y + height;
        }
    }

    public record struct Color(float r, float g, float b, float a);

    public record struct Resolution(int width, int height);

    public struct Quaternion
    {
        /// <summary>
        /// The struct holds no components here, so identity carries no value, unlike Unity's (0, 0,
        /// 0, 1).
        /// </summary>
        public static Quaternion identity => new Quaternion();
    }

    public enum RuntimePlatform { LinuxPlayer, WindowsPlayer }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Mathf
    {
        public static float Abs(float f) => System.Math.Abs(f);
        public static int Max(int a, int b) => System.Math.Max(a, b);
        public static int Clamp(int value, int min, int max) => System.Math.Clamp(value, min, max);
        public static float Clamp01(float value) => System.Math.Clamp(value, 0f, 1f);
        public static float Log(float f, float p) => (float)System.Math.Log(f, p);
        public static float Pow(float f, float p) => (float)System.Math.Pow(f, p);
        public static int RoundToInt(float f) => (int)System.Math.Round(f);
    }

    public static class Random
    {
        private static System.Random itsRandom = new System.Random();

        /// <summary>
        /// A whole number from min up to but not including max.
        /// </summary>
        public static int Range(int min, int max) => itsRandom.Next(min, max);

        /// <summary>
        /// A seed gives System.Random's sequence here, not the numbers Unity gives for that seed.
        /// </summary>
        public static void InitState(int seed) => itsRandom = new System.Random(seed);
    }
}
