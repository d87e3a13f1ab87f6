// Stand-in for the Unity engine's scripting API (UnityEngine), written from what src/ calls: objects,
// components, transforms, messages, coroutines, time, input, a plain rigid body, PlayerPrefs and the
// rest. It is not Unity: nothing is drawn, and contacts come from the host (see Host.cs, where the
// frame loop and the host-facing part live).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.SocialPlatforms;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        // A destroyed object equals null and tests false, as in the engine.
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        internal Object ShallowCopy() => (Object)MemberwiseClone();

        /// <summary>
        /// Only a GameObject is passed to Host.Clone; any other original, such as a component, goes
        /// as null, while Unity copies a component's whole object and returns the copy of that
        /// component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)Host.Clone(original as GameObject, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)(Object)Host.Clone(original as GameObject, position, rotation);
        public static void Destroy(Object obj) => Host.Destroy(obj, false);
        public static void DestroyImmediate(Object obj) => Host.Destroy(obj, true);
        // There is one scene and it is never unloaded, so every object already outlives loads.
        public static void DontDestroyOnLoad(Object target) { }
        public static T FindObjectOfType<T>() where T : Object =>
            Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public GameObject gameObject => this;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Host.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            Host.Awaken(this);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Host.Awaken(this);
        }

        /// <summary>
        /// A tag that is not defined gives null, or an empty array below, unlike Unity, which
        /// throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Host.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartRoutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => Host.StartRoutine(this, (IEnumerator)Host.Send(this, methodName), methodName);
        public void StopCoroutine(string methodName) => Host.StopRoutines(this, methodName);
        public void Invoke(string methodName, float time) => Host.Invoke(this, methodName, time);
        public static void print(object message) => Debug.Log(message);
    }

    public sealed class Coroutine { }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>Position and rotation in the world follow from the parents' position, rotation and
    /// scale. Setting parent keeps the local values.</summary>
    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            // The local values are kept, so the world position moves with the new parent, while
            // Unity's parent setter keeps the world position and changes the local values instead.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition);
            set
            {
                if (parent == null) { localPosition = value; return; }
                Vector3 p = Quaternion.Inverse(parent.rotation) * (value - parent.position), s = parent.lossyScale;
                localPosition = new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
            }
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }

        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
    }

    /// <summary>Euler angles in degrees, applied z, then x, then y, as the engine does.</summary>
    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion Euler(float x, float y, float z)
        {
            float h = Mathf.Deg2Rad / 2;
            return new Quaternion(0, MathF.Sin(y * h), 0, MathF.Cos(y * h)) * new Quaternion(MathF.Sin(x * h), 0, 0, MathF.Cos(x * h))
                * new Quaternion(0, 0, MathF.Sin(z * h), MathF.Cos(z * h));
        }

        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        public Vector3 eulerAngles
        {
            get
            {
                float ax = MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1));
                float ay = MathF.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
                float az = MathF.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
                static float Degrees(float r) => ((r * Mathf.Rad2Deg) % 360 + 360) % 360;
                return new Vector3(Degrees(ax), Degrees(ay), Degrees(az));
            }
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;
        public const float Deg2Rad = PI / 180;
        public const float Rad2Deg = 180 / PI;

        public static float Abs(float f) => Math.Abs(f);
        public static float Sin(float f) => MathF.Sin(f);
        public static float Cos(float f) => MathF.Cos(f);
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    }

    public static class Random
    {
        internal static System.Random generator = new System.Random();

        /// <summary>From min up to, not including, max.</summary>
        public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Time
    {
        internal static double now;

        /// <summary>Scaled seconds since the scene was loaded.</summary>
        public static float time => (float)now;
        public static float timeScale { get; set; } = 1;
    }

    public enum KeyCode { Escape = 27, Space = 32 }

    public static class Input
    {
        public static bool GetKeyDown(string name) => Host.down.Contains(name);
        public static bool GetKeyUp(string name) => Host.up.Contains(name);
        public static bool GetKey(KeyCode key) => Host.held.Contains(key.ToString().ToLowerInvariant());
    }

    public enum ForceMode2D { Force, Impulse }

    /// <summary>Mass 1, inertia 1, no gravity and no drag: velocity and angular velocity (degrees a
    /// second) move and turn the transform at each fixed step.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }

        /// <summary>
        /// Velocity changes at once, by force times the fixed step for Force, while Unity collects
        /// forces and applies them in the next physics step.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity += force * (mode == ForceMode2D.Impulse ? 1 : Host.FixedStep);

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) =>
            angularVelocity += torque * Mathf.Rad2Deg * (mode == ForceMode2D.Impulse ? 1 : Host.FixedStep);

        internal void Step(float dt)
        {
            transform.position += (Vector3)velocity * dt;
            transform.localRotation = Quaternion.Euler(0, 0, angularVelocity * dt) * transform.localRotation;
        }
    }

    /// <summary>Marks an object that can touch others; the host delivers the contacts.</summary>
    public class Collider2D : Component { }

    public class Collision2D
    {
        internal Collision2D(GameObject other) => gameObject = other;
        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
    }

    /// <summary>The phone's speaker: playing and stopping are printed.</summary>
    public class AudioSource : Component
    {
        public void Play() => Host.Print("sound: " + name + " plays");
        public void Stop() => Host.Print("sound: " + name + " stops");
    }

    /// <summary>Kept in a file in the host's data folder, written on Save and when the app quits.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values = new Dictionary<string, int>();
        static string File => Path.Combine(Host.DataFolder, "playerprefs.json");

        internal static void Load() => values = System.IO.File.Exists(File)
            ? JsonSerializer.Deserialize<Dictionary<string, int>>(System.IO.File.ReadAllText(File))
            : new Dictionary<string, int>();

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key) => values.TryGetValue(key, out int v) ? v : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void DeleteAll() => values.Clear();

        public static void Save()
        {
            Directory.CreateDirectory(Host.DataFolder);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(values));
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Public properties are written and read too, and non-public fields marked for
        /// serialisation are not, unlike Unity's JsonUtility, which handles serialised fields only
        /// and no properties.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class Resources
    {
        public static Object Load(string path) => Host.resources.TryGetValue(path, out var prefab) ? prefab : null;
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Print("log: " + message);
        public static void LogWarning(object message) => Host.Print("warning: " + message);
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int sleepTimeout { get; set; }

        /// <summary>
        /// Only width is kept and height and fullscreen are ignored, while Unity applies all three.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) => Screen.width = width;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        public static RuntimePlatform platform => Host.Platform;

        /// <summary>The phone's browser: the address is printed.</summary>
        public static void OpenURL(string url) => Host.Print("url: " + url);

        /// <summary>
        /// Prefs are saved and Host.HasQuit is set, but nothing here ends the app, while Unity's
        /// Quit closes the player.
        /// </summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Host.HasQuit = true;
            Host.Print("app: quit");
        }
    }

    public static class Social
    {
        /// <summary>
        /// Active starts null, so every call below throws until something sets it, while Unity
        /// supplies a default platform when none was set.
        /// </summary>
        public static ISocialPlatform Active { get; set; }
        public static ILocalUser localUser => Active.localUser;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}

// Only imported by src/ (SoundManager, StageManager, UIManager, SCR_CloudManager): a plain type each,
// so that the namespaces exist.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem { }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text { get; set; }
    }

    public class Image : Component
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }
}
