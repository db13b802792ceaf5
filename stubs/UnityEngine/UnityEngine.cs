// A stand-in for the Unity engine, which is a host and is not rebuilt here: only the members that
// src/ calls, plus the player loop in Host.cs that drives them. Nothing is drawn, played or opened:
// each such act is written to Host.Log instead.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static Object[] FindObjectsOfType(Type type)
        {
            // This stub returns only components, in the order objects and their components were
            // added, and looks only at each object's own activeSelf. Unity can also return
            // GameObjects themselves for typeof(GameObject).
            var found = Host.Objects.Where(o => o.activeSelf).SelectMany(o => o.Components).Where(type.IsInstanceOfType).ToArray();
            var typed = Array.CreateInstance(type, found.Length);
            Array.Copy(found, typed, found.Length);
            return (Object[])typed;
        }
    }

    public class GameObject : Object
    {
        public bool activeSelf = true;
        public readonly List<Component> Components = new List<Component>();
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.Objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this, name = name };
            Components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => Components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            activeSelf = value;
            Host.Log.Add(name + (value ? " activated" : " deactivated"));
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        // Pending Invokes and coroutines: when they are due in game time, and the frame they were
        // set in, since neither runs again in that frame.
        internal readonly List<(float due, int frame, string method)> invokes = new List<(float, int, string)>();
        internal readonly List<(float due, int frame, IEnumerator routine)> routines = new List<(float, int, IEnumerator)>();

        public void Invoke(string methodName, float time) => invokes.Add((Host.GameTime + time, Host.FrameCount, methodName));

        public void StartCoroutine(IEnumerator routine) => Step(routine);

        internal void Step(IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((Host.GameTime + (routine.Current is WaitForSeconds wait ? wait.seconds : 0), Host.FrameCount, routine));
        }

        /// <summary>
        /// GetMethod with a name and Type.EmptyTypes finds public methods only, so a private Update
        /// or OnGUI is never called here. Unity calls these messages whatever their access.
        /// </summary>
        internal void Send(string message) => GetType().GetMethod(message, Type.EmptyTypes)?.Invoke(this, null);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;
        Vector3 angles;

        // A parent's rotation is not passed on to its children: nothing here turns a parent.
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 localEulerAngles
        {
            get => angles;
            set => angles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
        }

        // The y axis turned by the Euler angles, z first, then x, then y.
        public Vector3 up
        {
            get
            {
                float r = MathF.PI / 180, sx = MathF.Sin(angles.x * r), cx = MathF.Cos(angles.x * r);
                float sy = MathF.Sin(angles.y * r), cy = MathF.Cos(angles.y * r), sz = MathF.Sin(angles.z * r), cz = MathF.Cos(angles.z * r);
                return new Vector3(-sz * cy + cz * sx * sy, cz * cx, sz * sy + cz * sx * cy);
            }
        }

        // Adding to the Euler angles is exact for a turn about x while z is 0, the one turn the
        // scripts make.
        public void Rotate(float xAngle, float yAngle, float zAngle) => localEulerAngles = angles + new Vector3(xAngle, yAngle, zAngle);

        static float Wrap(float angle) => (angle % 360 + 360) % 360;
    }

    public class Rigidbody : Component
    {
        public Vector3 centerOfMass, velocity;
    }

    public struct WheelFrictionCurve
    {
        public float stiffness;
    }

    public class WheelCollider : Component
    {
        /// <summary>
        /// In Unity rpm is read-only and comes from the physics engine. Here it is a field, which
        /// Game.Frame sets from the "rpm" input.
        /// </summary>
        public float rpm, radius, suspensionDistance, motorTorque, brakeTorque, steerAngle;
        /// <summary>
        /// These are plain fields here, so forwardFriction.stiffness can be assigned in place. In
        /// Unity they are properties returning a copy of the struct, which must be read, changed
        /// and assigned back.
        /// </summary>
        public WheelFrictionCurve forwardFriction, sidewaysFriction;
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Physics
    {
        // The only collider is the level's ground, the plane y = 0.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            direction = direction * (1 / direction.magnitude);
            float distance = origin.y / -direction.y;
            bool hit = direction.y < 0 && distance >= 0 && distance <= maxDistance;
            hitInfo = hit ? new RaycastHit { point = origin + direction * distance } : default;
            return hit;
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public override string ToString() => Host.Format("({0}, {1})", x, y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => Host.Format("({0}, {1}, {2})", x, y, z);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public bool Contains(Vector2 point) => point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
        public override string ToString() => Host.Format("({0}, {1}, {2}, {3})", x, y, width, height);
    }

    public static class Mathf
    {
        public static float Round(float f) => MathF.Round(f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Material : Object { }
    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip, float volumeScale) => Host.Log.Add(Host.Format("Sound {0} volume {1}", clip?.name, volumeScale));
    }

    public class GUIStyle
    {
        public string name;
    }

    public class GUISkin : Object
    {
        public GUIStyle[] customStyles;
    }

    public static class GUI
    {
        public static GUISkin skin;
        // The GUI rotation made since this OnGUI call began, which the engine starts at 0, and
        // its pivot: the scripts make one turn a call.
        internal static float rotation;
        internal static Vector2 pivot;

        // True on the frame the mouse is released, if it went down on this button.
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Draw("Button", position, "style " + style.name);
            if (Host.Press is Vector2 pressed && position.Contains(pressed))
                Host.Hot = position;
            return Host.WasHot.Equals(position);
        }

        public static void Box(Rect position, string text, GUIStyle style) => Draw("Box", position, "style " + style.name);

        public static void DrawTexture(Rect position, Texture image) => Draw("Texture", position, image?.name);

        static void Draw(string what, Rect position, string look) => Host.Log.Add(what + " " + position + " " + look + (rotation != 0 ? Host.Format(" rotated {0} about {1}", rotation, pivot) : ""));
    }

    public static class GUIUtility
    {
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
            GUI.rotation += angle;
            GUI.pivot = pivotPoint;
        }
    }

    /// <summary>
    /// Only these three keys exist in this stub; Unity's KeyCode has many more.
    /// </summary>
    public enum KeyCode { B, Space, Escape }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Host.Keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Host.Keys.Contains(key) && !Host.KeysBefore.Contains(key);
        public static bool anyKeyDown => Host.Press != null || Host.Keys.Any(key => !Host.KeysBefore.Contains(key));
        /// <summary>
        /// Returns the raw value given for this frame, or 0. Unity smooths keyboard-driven axes
        /// according to its Input Manager settings.
        /// </summary>
        public static float GetAxis(string axisName) => Host.Axes.TryGetValue(axisName, out var value) ? value : 0;
    }

    public static class Time
    {
        /// <summary>
        /// Host.Frame sets it to a fixed 0.02 seconds times timeScale, where Unity measures the
        /// time each frame actually took.
        /// </summary>
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Screen
    {
        public static int width { get; internal set; }
        public static int height { get; internal set; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;

        // Read from Host.PrefsFile at first use.
        static Dictionary<string, string> Prefs => prefs ??= File.Exists(Host.PrefsFile)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Host.PrefsFile))
            : new Dictionary<string, string>();

        public static string GetString(string key) => Prefs.TryGetValue(key, out var value) ? value : "";
        public static void SetString(string key, string value) => Prefs[key] = value;
        public static void Save() => File.WriteAllText(Host.PrefsFile, JsonSerializer.Serialize(Prefs));
        internal static void Unload() => prefs = null;
    }

    public static class Application
    {
        public static void LoadLevel(int index)
        {
            Host.Log.Add("LoadLevel " + index);
            Host.NextLevel = index;
        }

        public static void OpenURL(string url) => Host.Log.Add("OpenURL " + url);

        public static void Quit()
        {
            Host.Log.Add("Quit");
            Host.Quit = true;
        }
    }

    public enum AndroidActivityIndicatorStyle { Large }

    public static class Handheld
    {
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) => Host.Log.Add("ActivityIndicator style " + style);
        public static void StartActivityIndicator() => Host.Log.Add("ActivityIndicator started");
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Log.Add("Log " + message);
    }
}
