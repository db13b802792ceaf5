/*
 * Runs the example's main menu through Game.Frame and checks what each frame logs: textures, boxes
 * and buttons with their style index, sounds, activations, opened URLs, level loads and quitting,
 * plus the PlayerPrefs left behind. Run writes the saved prefs as JSON to the prefs file before
 * starting, and Host.Start unloads PlayerPrefs so that file is read anew. A button acts in the
 * frame after its click, when it sees the release, so each click line is followed by another
 * frame.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static, as in a running game: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MenuTests
{
    // Centres of the menu's buttons, and of the settings and quit dialogs' buttons.
    internal const string Play = "click:179,646", MoreApps = "click:486,646", Settings = "click:793,646", Help = "click:1100,646";
    const string Music = "click:652,378", Sound = "click:652,270", Back = "click:652,486", Yes = "click:640,273", No = "click:640,381";
    /// <summary>
    /// Logged on a button press only while sound is on.
    /// </summary>
    const string ClickSound = "Sound btn_click volume 20";

    // Starts the example's game on the given saved PlayerPrefs and runs a frame for each line.
    internal static List<List<string>> Run(string prefs, params string[] lines)
    {
        File.WriteAllText(Host.PrefsFile, prefs);
        Game.Start();
        return lines.Select(Game.Frame).ToList();
    }

    /// <summary>
    /// The last word of a Button line is its style index.
    /// </summary>
    static List<string> Buttons(List<string> frame) => frame.Where(line => line.StartsWith("Button")).Select(line => line.Split(' ').Last()).ToList();

    [Fact]
    public void SplashSlidesUpThenTheMenuShows()
    {
        var frames = Run("{}", Enumerable.Repeat("", 30).ToArray());
        // The first frame draws only the splash and a box, with no buttons, so a click can first
        // land in the second frame.
        Assert.Equal(new[] { "Texture (0, 0, 1280, 720) SplashBg", "Texture (0, 0, 1280, 720) TapToStartBg", "Box (486.4, 43.2, 332.8, 43.2) style 0" }, frames[0]);
        Assert.Equal(new[] { "20", "21", "22", "23" }, Buttons(frames[1]));
        Assert.Contains("Button (51.2, 612, 256, 68.4) style 20", frames[1]);
        Assert.Contains("Texture (0, -100, 1280, 720) SplashBg", frames[1]);
        // The splash rises 100 a frame, reaching -100 in frame 1, and stops at -2500 from frame 25
        // on.
        Assert.Contains("Texture (0, -2500, 1280, 720) SplashBg", frames[25]);
        Assert.Contains("Texture (0, -2500, 1280, 720) SplashBg", frames[29]);
    }

    [Theory]
    [InlineData("False", "False")]
    [InlineData("Maybe", "True")]
    public void StartKeepsSoundOffElseTurnsItOn(string saved, string status)
    {
        // A saved "False" is kept; any other value is replaced by "True" when the menu starts.
        Run("{\"Sound Status\":\"" + saved + "\"}");
        Assert.Equal(status, PlayerPrefs.GetString("Sound Status"));
    }

    [Theory]
    [InlineData("True", true)]
    [InlineData("False", false)]
    public void PlayStartsTheIndicatorAndLoadsLevel1(string sound, bool clicks)
    {
        var frames = Run("{\"Sound Status\":\"" + sound + "\"}", "", Play, "");
        Assert.Equal(new[] { "ActivityIndicator style Large", "ActivityIndicator started", "LoadLevel 1" },
            frames[2].Where(line => line.StartsWith("Activity") || line.StartsWith("LoadLevel")));
        Assert.Equal(clicks, frames[2].Contains(ClickSound));
        // Loading clears the menu's objects, so exactly one car is found.
        Assert.Single(Object.FindObjectsOfType(typeof(CarTest)));
    }

    [Fact]
    public void MoreAppsOpensTheStore()
    {
        var frames = Run("{}", "", MoreApps, "");
        Assert.Contains("OpenURL https://play.google.com/store/apps/developer?id=Sample+Games+Studio", frames[2]);
        Assert.Contains(ClickSound, frames[2]);
    }

    [Fact]
    public void SettingsFlipMusicAndSound()
    {
        // Each click is followed by a blank frame in which its button acts, so frames 4, 6, 8, 10
        // and 12 hold the effects of Music, Music, Sound, Sound and Back.
        var frames = Run("{}", "", Settings, "", Music, "", Music, "", Sound, "", Sound, "", Back, "", "");
        Assert.Contains("Box (409.6, 72, 486.4, 547.2) style 24", frames[2]);
        Assert.Equal(new[] { "26", "27", "7" }, Buttons(frames[3]));
        // Dropping every line with a parenthesis leaves only the events, not the drawn items.
        Assert.Equal(new[] { "musicOff deactivated", ClickSound }, frames[4].Where(line => !line.Contains('(')));
        Assert.Equal(new[] { "25", "27", "7" }, Buttons(frames[5]));
        Assert.Equal(new[] { "musicOff activated", ClickSound }, frames[6].Where(line => !line.Contains('(')));
        Assert.Equal("False", PlayerPrefs.GetString("Music On"));
        // Sound was turned off by this very click, so it makes no sound; turning sound back on in
        // frame 10 does.
        Assert.DoesNotContain(ClickSound, frames[8]);
        Assert.Equal(new[] { "26", "28", "7" }, Buttons(frames[9]));
        Assert.Contains(ClickSound, frames[10]);
        Assert.Equal("True", PlayerPrefs.GetString("Sound Status"));
        Assert.Equal(new[] { "20", "21", "22", "23" }, Buttons(frames[13]));
    }

    [Fact]
    public void HelpHidesTheMenuUntilTheNextKey()
    {
        // Any key closes the help: Escape in frame 4 plays the click sound and brings the menu
        // back in frame 5.
        var frames = Run("{}", "", Help, "", "", "Escape", "");
        const string helpText = "Texture (0, 0, 1280, 720) helpText";
        Assert.Contains(helpText, frames[2]);
        Assert.Empty(Buttons(frames[3]));
        Assert.Contains(ClickSound, frames[4]);
        Assert.DoesNotContain(helpText, frames[5]);
        Assert.Equal(new[] { "20", "21", "22", "23" }, Buttons(frames[5]));
    }

    [Fact]
    public void EscapeAsksBeforeQuitting()
    {
        var frames = Run("{}", "", "Escape", "", No, "", "Escape", "", Yes, "");
        Assert.Contains(ClickSound, frames[1]);
        // The quit dialog replaces the menu: frame 2 draws only its box and the two answer
        // buttons.
        Assert.Equal(new[] { "Box (409.6, 72, 486.4, 547.2) style 29", "Button (499.2, 244.8, 281.6, 57.6) style 30", "Button (499.2, 352.8, 281.6, 57.6) style 31" }, frames[2]);
        Assert.Equal(new[] { "20", "21", "22", "23" }, Buttons(frames[5]));
        Assert.Contains("Quit", frames[8]);
        Assert.True(Host.Quit);
    }

    [Fact]
    public void ASettingChangedIsInForceInTheNextRun()
    {
        Run("{}", "", Settings, "", Music, "");
        PlayerPrefs.Save();
        // Game.Start leaves the saved file as it is but unloads PlayerPrefs, so the music setting
        // is read back from the file. Button style 25 instead of 26 shows that music is off.
        Game.Start();
        var frames = new[] { "", Settings, "", "" }.Select(Game.Frame).ToList();
        Assert.Equal(new[] { "25", "27", "7" }, Buttons(frames[3]));
    }
}
