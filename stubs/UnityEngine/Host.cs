// The engine's own part of the stand-in (see UnityEngine.cs): the loaded level, the player loop,
// the input of the frame and a log of what the engine did, for a host program such as example/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        const float FrameTime = 0.02f;
        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static readonly List<string> Log = new List<string>();
        public static string PrefsFile = "PlayerPrefs.json";
        // Input of the coming frame: keys held, axes, and where the mouse is pressed.
        public static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();
        public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        public static Vector2? Press;
        public static bool Quit { get; internal set; }
        internal static HashSet<KeyCode> KeysBefore = new HashSet<KeyCode>();
        // The button that the mouse went down on, in this frame and in the last: the last one's is
        // released in this frame, at the same point.
        internal static Rect? Hot, WasHot;
        internal static int? NextLevel;
        internal static float GameTime;
        internal static int FrameCount;
        static Action[] levels;

        // Starts the engine anew with the levels' builders in build order, and loads level 0.
        public static void Start(int width, int height, params Action[] levelBuilders)
        {
            Screen.width = width;
            Screen.height = height;
            levels = levelBuilders;
            Log.Clear();
            Keys.Clear();
            KeysBefore.Clear();
            Axes.Clear();
            Press = null;
            Hot = WasHot = null;
            Quit = false;
            GameTime = FrameCount = 0;
            PlayerPrefs.Unload();
            Load(0);
        }

        public static void Frame()
        {
            Time.deltaTime = FrameTime * Time.timeScale;
            GameTime += Time.deltaTime;
            FrameCount++;
            Each(b => b.Send("FixedUpdate"));
            Each(b => b.Send("Update"));
            Each(RunDue);
            Each(b =>
            {
                GUI.rotation = 0;
                b.Send("OnGUI");
            });
            KeysBefore = new HashSet<KeyCode>(Keys);
            Keys.Clear();
            Axes.Clear();
            WasHot = Hot;
            Hot = null;
            Press = null;
            if (NextLevel is int level)
            {
                NextLevel = null;
                Load(level);
            }
        }

        static void Load(int level)
        {
            Objects.Clear();
            levels[level]();
            Each(b => b.Send("Awake"));
            Each(b => b.Send("Start"));
        }

        static void RunDue(MonoBehaviour behaviour)
        {
            foreach (var invoke in behaviour.invokes.Where(Due).ToList())
            {
                behaviour.invokes.Remove(invoke);
                behaviour.Send(invoke.method);
            }
            foreach (var step in behaviour.routines.Where(Due).ToList())
            {
                behaviour.routines.Remove(step);
                behaviour.Step(step.routine);
            }
        }

        static bool Due<T>((float due, int frame, T) pending) => pending.frame < FrameCount && pending.due <= GameTime;

        // Every behaviour on an active object, in the order they were added.
        static void Each(Action<MonoBehaviour> call)
        {
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType(typeof(MonoBehaviour)))
                call(behaviour);
        }

        internal static string Format(string format, params object[] args) => string.Format(CultureInfo.InvariantCulture, format,
            args.Select(arg => arg is float f ? f.ToString("0.##", CultureInfo.InvariantCulture) : arg).ToArray());
    }
}
