// Stand-in for the game engine (not the engine): vectors, maths, time, input, logging and saved
// preferences, with only the members the scripts call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public struct Vector2 {
        public float x;
        public float y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 right { get { return new Vector2(1, 0); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
        public Vector2 normalized { get { return magnitude < 1e-5f ? zero : this * (1 / magnitude); } }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    public struct Vector3 {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
            return new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
        }

        //a critically damped spring toward target, per axis, that does not overshoot
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime) {
            return new Vector3(
                Damp(current.x, target.x, ref velocity.x, smoothTime),
                Damp(current.y, target.y, ref velocity.y, smoothTime),
                Damp(current.z, target.z, ref velocity.z, smoothTime));
        }

        static float Damp(float current, float target, ref float velocity, float smoothTime) {
            float omega = 2 / Math.Max(0.0001f, smoothTime);
            float x = omega * Time.deltaTime;
            float decay = 1 / (1 + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = current - target;
            float temp = (velocity + omega * change) * Time.deltaTime;
            velocity = (velocity - omega * temp) * decay;
            float result = target + (change + temp) * decay;
            if((target - current > 0) == (result > target)) {
                result = target;
                velocity = 0;
            }
            return result;
        }
    }

    public static class Mathf {
        public static float Lerp(float a, float b, float t) {
            return a + (b - a) * Math.Max(0, Math.Min(1, t));
        }

        public static float Abs(float f) {
            return Math.Abs(f);
        }
    }

    public static class Random {
        internal static System.Random generator = new System.Random();

        public static float Range(float min, float max) {
            return min + (float)generator.NextDouble() * (max - min);
        }
    }

    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Debug {
        public static void Log(object message) {
            Console.WriteLine(message);
        }
    }

    public enum KeyCode { Space, Escape, Q }

    /// <summary>
    /// Fed by the host each frame with the names held: KeyCode names, Fire1, and Left, Right, Up,
    /// Down for the two axes. A key is down only on the first frame it is held.
    /// </summary>
    public static class Input {
        static HashSet<string> held = new HashSet<string>();
        static HashSet<string> before = new HashSet<string>();

        internal static void Feed(IEnumerable<string> keys) {
            before = held;
            held = new HashSet<string>(keys);
        }

        public static bool GetKeyDown(KeyCode key) {
            return GetButtonDown(key.ToString());
        }

        public static bool GetButtonDown(string name) {
            return held.Contains(name) && !before.Contains(name);
        }

        public static float GetAxis(string name) {
            return name == "Horizontal" ? Axis("Right", "Left") : Axis("Up", "Down");
        }

        static float Axis(string plus, string minus) {
            return (held.Contains(plus) ? 1 : 0) - (held.Contains(minus) ? 1 : 0);
        }
    }

    /// <summary>
    /// Kept as key=value lines in PlayerPrefs.txt in the working folder, so they last across runs.
    /// </summary>
    public static class PlayerPrefs {
        const string PrefsFile = "PlayerPrefs.txt";

        static Dictionary<string, string> Load() {
            return !File.Exists(PrefsFile) ? new Dictionary<string, string>()
                : File.ReadAllLines(PrefsFile).Select(l => l.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1]);
        }

        public static string GetString(string key) {
            string value;
            return Load().TryGetValue(key, out value) ? value : "";
        }

        public static float GetFloat(string key) {
            var value = GetString(key);
            return value == "" ? 0 : float.Parse(value, CultureInfo.InvariantCulture);
        }

        public static void SetString(string key, string value) {
            var prefs = Load();
            prefs[key] = value;
            File.WriteAllLines(PrefsFile, prefs.Select(p => p.Key + "=" + p.Value));
        }

        public static void SetFloat(string key, float value) {
            SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
        }
    }
}
