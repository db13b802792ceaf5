// The engine's part for the two levels: builds them as their scenes would, runs a frame for each
// line of standard input and prints what the engine did in it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

// Runs until standard input ends or a frame has called Application.Quit, which sets Host.Quit.
// Frames are numbered from 1 in the printed lines.
Game.Start();
string line;
for (int frame = 1; !Host.Quit && (line = Console.ReadLine()) != null; frame++)
    foreach (var output in Game.Frame(line))
        Console.WriteLine("frame " + frame + ": " + output);
// The engine writes PlayerPrefs when the game quits.
PlayerPrefs.Save();

public static class Game
{
    /// <summary>
    /// The builders are levels 0 and 1 in that order, so Application.LoadLevel(1) runs
    /// BuildGameplay. The 1280 by 720 screen is the one the tests' click points are measured on.
    /// </summary>
    public static void Start() => Host.Start(1280, 720, BuildMenu, BuildGameplay);

    // Level 0: one object with an AudioSource and MainMenuUI, set as in the Inspector.
    static void BuildMenu()
    {
        var menu = new GameObject("MainMenu");
        menu.AddComponent<AudioSource>();
        var ui = menu.AddComponent<MainMenuUI>();
        // The 32 custom styles are named by their index, so a drawn line such as "style 20" tells
        // which entry of customStyles a GUI call used.
        ui.mySkin = new GUISkin { name = "mySkin", customStyles = Enumerable.Range(0, 32).Select(i => new GUIStyle { name = i.ToString() }).ToArray() };
        ui.helpText = new Texture { name = "helpText" };
        ui.SplashBg = new Texture { name = "SplashBg" };
        ui.TapToStartBg = new Texture { name = "TapToStartBg" };
        ui.btn_click = new AudioClip { name = "btn_click" };
        ui.Shutter_sound = new AudioClip { name = "Shutter_sound" };
        // musicOff starts inactive, and SetActive logs each later change of it as "musicOff
        // activated" or "musicOff deactivated".
        ui.musicOff = new GameObject("musicOff") { activeSelf = false };
    }

    // Level 1: the car, facing +z, stands 0.5 above the ground, the plane y = 0, which its wheels
    // reach (radius 0.35 and suspension 0.2 below each wheel collider).
    static void BuildGameplay()
    {
        var car = new GameObject("Car");
        car.transform.position = new Vector3(0, 0.5f, 0);
        car.AddComponent<Rigidbody>();
        var script = car.AddComponent<CarTest>();
        // Child places the marker relative to the car, so it sits at world (0, 0.2, 0.1): the
        // car's (0, 0.5, 0) plus (0, -0.3, 0.1).
        script.CoM2 = Child("CoM2", car, new Vector3(0, -0.3f, 0.1f)).transform;
        (script.WheelFL, script.FL_Collider) = Wheel(car, "FL", -0.8f, 1.3f);
        (script.WheelFR, script.FR_Collider) = Wheel(car, "FR", 0.8f, 1.3f);
        (script.WheelRL, script.RL_Collider) = Wheel(car, "RL", -0.8f, -1.3f);
        (script.WheelRR, script.RR_Collider) = Wheel(car, "RR", 0.8f, -1.3f);
        script.speedometerDail = new Texture2D { name = "speedometerDail" };
        script.speedometerNidal = new Texture2D { name = "speedometerNidal" };
        script.idealLight = new Material { name = "idealLight" };
        script.breakLight = new Material { name = "breakLight" };
        script.reverseLight = new Material { name = "reverseLight" };
        script.backgroungLightObject = Child("backgroungLight", car, Vector3.zero);
    }

    /// <summary>
    /// The parent is set before localPosition, so the given position is taken relative to the
    /// parent.
    /// </summary>
    static GameObject Child(string name, GameObject parent, Vector3 localPosition)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = localPosition;
        return child;
    }

    static (Transform, WheelCollider) Wheel(GameObject car, string corner, float x, float z)
    {
        // AddComponent gives the collider its object's name, so each wheel's output line begins
        // e.g. "FL_Collider:". The mesh is a separate child at the same point, named e.g.
        // "WheelFL".
        var collider = Child(corner + "_Collider", car, new Vector3(x, 0, z)).AddComponent<WheelCollider>();
        collider.radius = 0.35f;
        collider.suspensionDistance = 0.2f;
        // These values, 1.5 forward and 2 sideways, are the stiffness the tests expect back once
        // the handbrake is off.
        collider.forwardFriction.stiffness = 1.5f;
        collider.sidewaysFriction.stiffness = 2;
        return (Child("Wheel" + corner, car, new Vector3(x, 0, z)).transform, collider);
    }

    // Runs one frame on a line of input words and returns what the engine did in it.
    public static List<string> Frame(string line)
    {
        var output = new List<string>();
        foreach (var word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            // The limit of 2 keeps everything after the first colon as the number list:
            // "click:179,646" gives "click" and "179,646". A word without a colon has one part and
            // so no numbers.
            var parts = word.Split(':', 2);
            var numbers = parts.Length == 2 ? parts[1].Split(',').Select(Number).ToArray() : new float?[0];
            // A number that fails to parse becomes null and makes the whole word unknown, e.g.
            // "Vertical:x". A known name with the wrong count, e.g. "click:1", falls through to
            // the last branch. A numeric word such as "5" parses as a KeyCode but is not defined,
            // so it is reported as unknown too.
            if (numbers.Contains(null))
                output.Add("unknown input: " + word);
            else if (parts[0] == "click" && numbers.Length == 2)
                Host.Press = new Vector2(numbers[0].Value, numbers[1].Value);
            else if (parts[0] is "Vertical" or "Horizontal" && numbers.Length == 1)
                Host.Axes[parts[0]] = numbers[0].Value;
            // What the physics engine would report; it stays until changed.
            else if (parts[0] == "rpm" && numbers.Length == 1)
                foreach (WheelCollider wheel in Object.FindObjectsOfType(typeof(WheelCollider)))
                    wheel.rpm = numbers[0].Value;
            else if (parts[0] == "speed" && numbers.Length == 1)
                foreach (Rigidbody body in Object.FindObjectsOfType(typeof(Rigidbody)))
                    body.velocity = new Vector3(0, 0, numbers[0].Value);
            else if (numbers.Length == 0 && Enum.TryParse(word, out KeyCode key) && Enum.IsDefined(key))
                Host.Keys.Add(key);
            else
                output.Add("unknown input: " + word);
        }
        // Input is stored first and read by the scripts during Host.Frame, which then clears keys,
        // axes and the press. A LoadLevel during it builds the new level at its end, so the wheel
        // lines below already show the newly loaded car.
        Host.Frame();
        output.AddRange(Host.Log);
        // Cleared so the next frame returns only its own events.
        Host.Log.Clear();
        // Each car adds four lines, FL, FR, RL, RR, after the engine's log: collider torques,
        // steer angle, forward/sideways stiffness, then the mesh's world position and angles.
        // Level 0 has no CarTest, so menu frames print none.
        foreach (CarTest car in Object.FindObjectsOfType(typeof(CarTest)))
            foreach (var (mesh, wheel) in new[] { (car.WheelFL, car.FL_Collider), (car.WheelFR, car.FR_Collider), (car.WheelRL, car.RL_Collider), (car.WheelRR, car.RR_Collider) })
                output.Add(string.Format(CultureInfo.InvariantCulture, "{0}: torque {1} brake {2} steer {3} stiffness {4}/{5}, {6} at {7} angles {8}", wheel.name,
                    wheel.motorTorque, wheel.brakeTorque, wheel.steerAngle, wheel.forwardFriction.stiffness, wheel.sidewaysFriction.stiffness, mesh.name, mesh.position, mesh.localEulerAngles));
        return output;
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same under any machine locale. A failed parse
    /// gives null rather than 0, which Frame reports as unknown input.
    /// </summary>
    static float? Number(string text) => float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : null;
}
