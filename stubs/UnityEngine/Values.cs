// Stand-in for the Unity engine (not Unity's code): the value types, input, time and the log
// that the map editor's scripts call.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        /// <summary>
        /// Exact comparison of each part, unlike Unity, whose == also counts vectors that differ by
        /// a tiny amount as equal.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;

        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public override bool Equals(object other) => other is Vector3 v && this == v;

        public override int GetHashCode() => HashCode.Combine(x, y, z);

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }
    }

    // Euler angles, stored only: nothing here turns.
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity => new Quaternion();

        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) => (int)Math.Round(f);

        public static int Abs(int value) => Math.Abs(value);

        public static int Max(int a, int b) => Math.Max(a, b);

        public static float SmoothStep(float from, float to, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            t = t * t * (3f - 2f * t);
            return from + (to - from) * t;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Read anew on every call, so the time changes within a frame, unlike Unity, where
        /// Time.time stays fixed through a frame.
        /// </summary>
        static readonly Stopwatch clock = Stopwatch.StartNew();

        // Real seconds since start.
        public static float time => (float)clock.Elapsed.TotalSeconds;
    }

    public static class Debug
    {
        // To standard error, like Unity's console.
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    // What the host sets through Engine: the pointer's cell, the buttons and the wheel.
    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButton(int button) => Engine.buttons[button];

        public static bool GetMouseButtonDown(int button) => Engine.downFrame[button] == Engine.frameCount;

        /// <summary>
        /// Other axis names give 0, where Unity reads their set-up axis or throws for one that is
        /// not defined.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" && Engine.scrollFrame == Engine.frameCount ? Engine.scroll : 0;
    }

    public enum CursorMode
    {
        Auto
    }

    public static class Cursor
    {
        // The texture shown as the mouse cursor; null for the default one.
        public static Texture2D current { get; internal set; }

        /// <summary>
        /// The hotspot and cursor mode are ignored here, unlike Unity, which uses the hotspot as
        /// the click point.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => current = texture;
    }

    public class WaitForEndOfFrame
    {
    }
}
