/*
 * Checks level 1 of the example through the lines Game.Frame prints: each wheel collider's torque,
 * brake, steer and friction, where its mesh stands and how it is turned, and the speedometer
 * needle drawn in OnGUI. Each test starts on empty PlayerPrefs, clicks Play, then feeds one line
 * per frame. Rpm and speed values stay set until changed, while keys and axes last one frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DrivingTests
{
    // Clicks Play on the menu, then runs a frame of level 1 for each line.
    static List<List<string>> Drive(params string[] lines) => MenuTests.Run("{}", new[] { "", MenuTests.Play, "" }.Concat(lines).ToArray()).Skip(3).ToList();

    // The state of one wheel (FL, FR, RL or RR) in a frame's output.
    static string Wheel(List<string> frame, string corner) => frame.Single(line => line.StartsWith(corner + "_Collider:"));

    [Fact]
    public void ThrottleSteeringAndBrake()
    {
        // Drive skips the three menu frames: a splash frame with no buttons, the Play click, and
        // its release, at whose end level 1 is loaded.
        var frames = Drive("Vertical:1", "", "Horizontal:1 speed:25", "Vertical:1 Space");
        foreach (var corner in new[] { "FL", "FR", "RL", "RR" })
        {
            Assert.StartsWith(corner + "_Collider: torque 20 brake 0 steer 0", Wheel(frames[0], corner));
            Assert.StartsWith(corner + "_Collider: torque 0 brake 10 ", Wheel(frames[1], corner));
            Assert.StartsWith(corner + "_Collider: torque 20 brake 30 ", Wheel(frames[3], corner));
        }
        Assert.Contains("Log 0", frames[1]);
        Assert.Contains("steer 15 ", Wheel(frames[2], "FR"));
        Assert.Contains("steer 0 ", Wheel(frames[2], "RL"));
    }

    [Fact]
    public void TorqueIsCutAtTheSpeedLimitsAndKeptAfterTheHandbrake()
    {
        // 1212 rpm on a 0.35 radius is 160 km/h, the top speed; -410 rpm is past the reverse limit.
        var frames = Drive("Vertical:1", "Vertical:0.5 rpm:1212", "Vertical:0.5 rpm:-410", "Vertical:0.5 rpm:0", "B Vertical:0.5", "Vertical:1");
        Assert.Contains("torque 0 ", Wheel(frames[1], "FL"));
        Assert.Contains("torque 0 ", Wheel(frames[2], "RR"));
        Assert.Contains("torque 10 ", Wheel(frames[3], "FL"));
        Assert.Contains("torque 10 ", Wheel(frames[5], "FL"));
        Assert.Contains("torque 0 ", Wheel(frames[5], "RR"));
    }

    [Fact]
    public void HandbrakeLocksAndLoosensTheRearWheels()
    {
        var frames = Drive("B Vertical:1 speed:5", "B speed:0.5", "speed:5");
        Assert.StartsWith("FL_Collider: torque 20 brake 0 steer 0 stiffness 1.5/2,", Wheel(frames[0], "FL"));
        Assert.StartsWith("RL_Collider: torque 0 brake 100 steer 0 stiffness 0.1/0.022,", Wheel(frames[0], "RL"));
        Assert.Contains("stiffness 1/1,", Wheel(frames[1], "RR"));
        Assert.Contains("stiffness 1.5/2,", Wheel(frames[2], "RL"));
    }

    [Fact]
    public void WheelMeshesSpinSteerAndStandOnTheGround()
    {
        var frames = Drive("rpm:100 Horizontal:1", "rpm:100");
        // At 100 rpm the wheel turns 600 degrees a second, which is 12 degrees in a 0.02 second
        // frame. The mesh's y of 0.35 is the wheel radius above the ground.
        Assert.EndsWith("WheelFL at (-0.8, 0.35, 1.3) angles (12, 25, 0)", Wheel(frames[0], "FL"));
        Assert.EndsWith("WheelRR at (0.8, 0.35, -1.3) angles (12, 0, 0)", Wheel(frames[0], "RR"));
        Assert.EndsWith("angles (24, 0, 0)", Wheel(frames[1], "FR"));
    }

    [Fact]
    public void WheelMeshesHangAtFullDroopOffTheGround()
    {
        Drive();
        var car = (CarTest)Object.FindObjectsOfType(typeof(CarTest))[0];
        car.transform.position = new Vector3(0, 2, 0);
        // The expected 1.8 is the collider's height of 2 less the 0.2 suspension, since the ground
        // lies farther below than the radius plus the suspension.
        Assert.EndsWith("WheelRL at (-0.8, 1.8, -1.3) angles (0, 0, 0)", Wheel(Game.Frame(""), "RL"));
    }

    [Theory]
    [InlineData("rpm:606")]
    [InlineData("rpm:-606")]
    public void SpeedometerNeedleFollowsTheSpeed(string rpm)
    {
        var frame = Drive(rpm)[0];
        var dial = frame.IndexOf("Texture (448, 576, 384, 144) speedometerDail");
        // 606 rpm on a 0.35 radius is about 80 km/h, half the 160 top speed. Either sign gives the
        // same 90 degree turn.
        Assert.Equal("Texture (568.32, 648, 89.6, 43.2) speedometerNidal rotated 90 about (631.04, 669.6)", frame[dial + 1]);
    }
}
