// Plays the Unity player's part and no more: builds the three scenes' objects and inspector values
// in code (engine scenes are not written), starts scene 0, then turns typed lines into taps, keys
// and waits, with at least one frame after each line.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// One frame lasts 1/64 s, a power of two, so whole-second waits come out as exact frame
    /// counts: 1 s is 64 frames and 3 s is 192.
    /// </summary>
    const float FrameTime = 1 / 64f;

    public static void Main()
    {
        Start();
        string line;
        // Stops once Application.Quit has set HasQuit or input ends; a line that throws is printed
        // and the loop reads the next one.
        while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
        {
            try { Do(line); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
    }

    public static void Start()
    {
        // The array order is the build order, so Main_Menu is scene 0, the one Engine.Start loads
        // first.
        Engine.Start(new[] { "Main_Menu", "LevelSelection", "GamePlay" }, new Action[] { MainMenuScene, LevelSelectionScene, GamePlayScene });
        // One frame right after the load lets the menu's behaviours run Start before any typed
        // line.
        Engine.Frame(FrameTime);
    }

    /// <summary>"escape" holds Escape for a frame, "wait SECONDS" runs frames, "NAME [ARG]" taps.</summary>
    public static void Do(string line)
    {
        // Splits into at most two words, so everything after the first space stays one argument; a
        // blank line does nothing.
        var words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        if (words[0] == "wait")
        {
            // Runs one frame fewer than ceil(seconds / FrameTime) because the frame at the end of
            // Do completes the count: wait 0.1 gives ceil(6.4) = 7, six here and one below. wait 0
            // still gets that one frame, and a missing number throws out of Do before any frame.
            for (int frames = (int)Math.Ceiling(float.Parse(words[1], CultureInfo.InvariantCulture) / FrameTime); frames > 1; frames--)
                Engine.Frame(FrameTime);
        }
        else if (words[0] == "escape") Input.Held.Add(KeyCode.Escape);
        else Tap(words[0], words.ElementAtOrDefault(1));
        // Settle comes before the frame, so a scene load asked for by the tap happens now and the
        // new scene's Awake, Start and first Update all fall in this line's frame.
        Engine.Settle();
        Engine.Frame(FrameTime);
        // Escape is therefore held through exactly one frame.
        Input.Held.Clear();
    }

    /// <summary>Calls the public method on the first shown object that has it, as a UI button does.</summary>
    static void Tap(string name, string arg)
    {
        // Objects in creation order, then each one's components in the order added; hidden objects
        // are skipped and the first match wins.
        foreach (var component in Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.Components))
        {
            // DeclaredOnly matches only methods written on the component's own class, so inherited
            // members such as Invoke cannot be tapped.
            var method = component.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (method == null) continue;
            // Every parameter gets the same argument converted to its type; a parameterless method
            // ignores it, and a missing or unconvertible argument for a value-type parameter
            // throws here, out of Do.
            Engine.Send(component, name, method.GetParameters().Select(p => Convert.ChangeType(arg, p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
            return;
        }
        Console.WriteLine("nothing shown has " + name);
    }

    static GameObject Hidden(string name)
    {
        var obj = new GameObject(name);
        // The "hidden" line this would print is suppressed while a scene is being built.
        obj.SetActive(false);
        return obj;
    }

    static GameObject[] Ten(Func<int, GameObject> make) => Enumerable.Range(0, 10).Select(make).ToArray();

    static void MainMenuScene()
    {
        var ads = new GameObject("AdsManager").AddComponent<AppodealAdsManager>();
        ads.ApplicationID = "example-app-key";
        ads.IsTesting = true;
        ads.ShowInterstitialAfter = 2;
        var menu = new GameObject("Main_Menu").AddComponent<Main_Menu>();
        menu.ExitDialogue = Hidden("ExitDialogue");
        menu.Sound_Button = new GameObject("SoundButton").AddComponent<Image>();
        menu.Sound_On = new Sprite { name = "Sound_On" };
        menu.Sound_Off = new Sprite { name = "Sound_Off" };
    }

    static void LevelSelectionScene()
    {
        var selection = new GameObject("LevelSelection").AddComponent<levelSelectionis>();
        selection.levels = Ten(i =>
        {
            var button = new GameObject("LevelButton" + i);
            button.AddComponent<Button>().enabled = false;
            button.AddComponent<_2dxFX_Shiny_Reflect>().enabled = false;
            return button;
        });
        selection.Lock_Images = Ten(i => new GameObject("Lock" + i));
        selection.UI = new GameObject("UI");
        selection.LoadingScreen = Hidden("LoadingScreen");
    }

    /// <summary>Level i has 2 + i % 3 enemies under its first child.</summary>
    static void GamePlayScene()
    {
        var game = new GameObject("GamePlay").AddComponent<GamePlay>();
        game.Player = Hidden("Player");
        game.Levels = Ten(i =>
        {
            var level = Hidden("Level" + i);
            var enemies = new GameObject("Enemies" + i);
            // Enemies sit under their hidden level, so they stay out of the frame loop until that
            // level is shown.
            enemies.transform.parent = level.transform;
            // Level 0 gets 2 enemies, level 5 gets 4 and level 9 gets 2.
            for (int e = 0; e < 2 + i % 3; e++)
            {
                var enemy = new GameObject($"Enemy{i}.{e}");
                enemy.transform.parent = enemies.transform;
                enemy.AddComponent<DestoyBody>();
            }
            return level;
        });
        game.Level_HealthBar = Ten(i => Hidden("HealthBar" + i));
        game.GamePlay_UI = Hidden("GamePlay_UI");
        game.Mini_map = Hidden("Mini_map");
        game.ObjectiveDialogue = new GameObject("ObjectiveDialogue");
        game.PauseDialogue = Hidden("PauseDialogue");
        game.GameOverDialogue = Hidden("GameOverDialogue");
        game.LevelCompleteDialogue = Hidden("LevelCompleteDialogue");
        game.RateUsDialogue = Hidden("RateUsDialogue");
        game.GameCompleteDialogue = Hidden("GameCompleteDialogue");
        game.Timeover_Dialogue = Hidden("Timeover_Dialogue");
        game.Total_Enemy = new GameObject("Total_Enemy").AddComponent<Text>();
        game.Level_Story = new GameObject("Level_Story").AddComponent<Text>();
        game.Timer_Text = new GameObject("Timer_Text").AddComponent<Text>();
    }
}
