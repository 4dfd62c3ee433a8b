// The host: it does the engine's part for the scripts in src/. It builds the scenes MainMenu,
// CharacterSelection and GamePlay in code, wired as the editor would wire them (art left out), and
// turns typed commands into frames, button events, swipes and trigger contacts.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Registers the scene builders, opens MainMenu, then runs one command per input line until
    /// input ends or a quit sets hasQuit.
    /// </summary>
    public static void Main()
    {
        Register();
        Engine.LoadScene("MainMenu");
        // hasQuit is tested before the next read, so after a quit no further line is taken even if
        // input remains.
        for (string line; !Application.hasQuit && (line = Console.ReadLine()) != null;) {
            Command(line);
        }
    }

    /// <summary>
    /// Engine.LoadScene looks each name up here; calling this again puts back any builder that was
    /// replaced, as the tests do before each test.
    /// </summary>
    public static void Register()
    {
        Engine.scenes["MainMenu"] = BuildMainMenu;
        Engine.scenes["CharacterSelection"] = BuildCharacterSelection;
        Engine.scenes["GamePlay"] = BuildGamePlay;
    }

    public static void Command(string line)
    {
        // Runs of spaces are dropped, so an empty or blank line gives no first word and falls into
        // case null.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault()) {
            case null:
                break;
            case "wait":
                // Seconds become whole 0.02 s frames, rounded to nearest: wait 0.5 gives 25
                // frames, wait 1.3 gives 65. A missing or non-numeric argument throws.
                for (var frames = Math.Round(double.Parse(words[1], CultureInfo.InvariantCulture) / 0.02); frames > 0; frames--) {
                    Engine.Frame();
                }
                break;
            case "click":
                // Words after the method that parse as integers go as int, the rest as strings:
                // "click LevelSelection PlayLevel 3" passes 3, "click EarnCoins ShowRewardedVideo
                // earncoin" passes "earncoin".
                Send(words[1], words[2], words.Skip(3).Select(a => int.TryParse(a, out var n) ? (object)n : a).ToArray());
                break;
            case "swipe":
                // A swipe is three frames with one touch each: Began at the first y, then Moved
                // and Ended at the second; clearing touches afterward keeps later frames from
                // seeing the Ended touch again.
                Touch(TouchPhase.Began, words[1]);
                Touch(TouchPhase.Moved, words[2]);
                Touch(TouchPhase.Ended, words[2]);
                Input.touches = new Touch[0];
                break;
            case "enter":
                // The argument is the Collider on the first active object tagged Collider, which
                // in GamePlay is the child of the active rider; with none active, null is sent.
                Send(words[1], "OnTriggerEnter", GameObject.FindGameObjectWithTag("Collider")?.GetComponent<Collider>());
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("no command " + words[0]);
                break;
        }
    }

    /// <summary>
    /// x is always 0, so only vertical swipes can be typed; the frame runs with this single touch
    /// set.
    /// </summary>
    static void Touch(TouchPhase phase, string y)
    {
        Input.touches = new[] { new Touch { phase = phase, position = new Vector2(0, float.Parse(y, CultureInfo.InvariantCulture)) } };
        Engine.Frame();
    }

    // A button's or a trigger's event: the method on the behaviours of the active object that have
    // it, a public one for a button and OnTriggerEnter, which may be private, for a trigger.
    static void Send(string name, string method, params object[] args)
    {
        // With duplicate names the first active one in creation order wins; an inactive object is
        // never a target.
        var target = Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        if (target == null) {
            Console.WriteLine("no active object " + name);
        }
        else if (!target.GetComponents<MonoBehaviour>().Where(b => method == "OnTriggerEnter" || b.GetType().GetMethod(method) != null)
                     .Select(b => Engine.Call(b, method, args)).ToList().Contains(true)) {
            // Reached when no behaviour had the method. ToList runs every call before Contains, so
            // all matching behaviours get the event; OnTriggerEnter skips the public-method
            // filter, and Call returns false for behaviours that lack it.
            Console.WriteLine("no method " + method + " on " + name);
        }
    }

    static void Show()
    {
        // Each active object gives one line: world position, rotation only when not zero, then any
        // Text, Image fill and Animator floats; saved PlayerPrefs follow in key order.
        foreach (var g in Engine.objects.Where(g => g.activeInHierarchy)) {
            var line = g.name + " " + Format(g.transform.position);
            var rotation = g.transform.localRotation.eulerAngles;
            if (rotation.x != 0 || rotation.y != 0 || rotation.z != 0) {
                line += " rot " + Format(rotation);
            }
            if (g.GetComponent<Text>() is Text text) {
                line += " \"" + text.text + "\"";
            }
            if (g.GetComponent<Image>() is Image image) {
                line += string.Format(CultureInfo.InvariantCulture, " fill {0:0.00}", image.fillAmount);
            }
            // An object with no Animator yields an empty dictionary, so nothing is added.
            foreach (var f in g.GetComponent<Animator>()?.floats ?? new()) {
                line += string.Format(CultureInfo.InvariantCulture, " {0} {1:0.00}", f.Key, f.Value);
            }
            Console.WriteLine(line);
        }
        foreach (var p in PlayerPrefs.All) {
            Console.WriteLine(p.Key + "=" + p.Value);
        }
    }

    /// <summary>
    /// Adding 0f turns -0 into +0, so a zero coordinate prints as 0.00, never -0.00.
    /// </summary>
    static string Format(Vector3 v) => string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", v.x + 0f, v.y + 0f, v.z + 0f);

    /// <summary>
    /// Runs inside scene builders while Engine.building is set, so SetActive(true) here wakes
    /// nothing and Awake comes once LoadScene finishes. The parent is set before any position, so
    /// later position sets are relative to it.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.parent = parent?.transform;
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Names count from 1, so Numbered("Lock", 15, ...) makes Lock1 to Lock15 at indices 0 to 14.
    /// </summary>
    static GameObject[] Numbered(string name, int count, GameObject parent, bool active) =>
        Enumerable.Range(1, count).Select(i => Make(name + i, parent, active)).ToArray();

    /// <summary>
    /// The bar is a child of the loading panel, so it is active only while that panel is.
    /// </summary>
    static GameObject Slider(GameObject loading)
    {
        var slider = Make("Slider", loading);
        slider.AddComponent<Image>();
        return slider;
    }

    /// <summary>
    /// The dialog is a top-level inactive object, stored in the video's field and also returned.
    /// </summary>
    static GameObject NoVideo(S_Rewardedvideo video) => video.NovideoAvlaible_Dialog = Make("NoVideo", active: false);

    static void BuildMainMenu()
    {
        var camera = Make("Main Camera", tag: "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        var mm = Make("MainMenu").AddComponent<MainMenuHandler>();
        // The five buttons start inactive, in this order in UIButtons, so none shows until a
        // script activates it.
        mm.UIButtons = new[] { "PlayButton", "ExitButton", "RateButton", "MoreAppsButton", "CoinsButton" }.Select(n => Make(n, active: false)).ToArray();
        mm.ExitDialogue = Make("ExitDialogue");
        mm.Loading = Make("Loading", active: false);
        mm.slider = Slider(mm.Loading);
        mm.StarText = Make("Stars").AddComponent<Text>();
        mm.CoinText = Make("Coins").AddComponent<Text>();
        mm.removeadd = Make("RemoveAds");
        mm.buttonSound = new AudioClip { name = "button" };
        // S_Rewardedvideo is placed in each scene and given only the manager field set there: mm
        // here, ls and gm in the other two.
        var earnCoins = Make("EarnCoins").AddComponent<S_Rewardedvideo>();
        earnCoins.mm = mm;
        NoVideo(earnCoins);
    }

    static void BuildCharacterSelection()
    {
        Make("CharacterSelection").AddComponent<CharacterSelection>();
        var list = Make("LevelSelection");
        var ls = list.AddComponent<LevelSelection>();
        // Locks start active and WatchVideo markers inactive; both arrays hold 15, one per level,
        // indexed from 0.
        ls.Locks = Numbered("Lock", 15, list, true);
        ls.WatchVideo = Numbered("WatchVideo", 15, list, false);
        var unlockLevel = Make("UnlockLevel").AddComponent<S_Rewardedvideo>();
        unlockLevel.ls = ls;
        NoVideo(unlockLevel);
    }

    static GameObject Rider(string name)
    {
        // Both riders start inactive and tagged Player, so FindGameObjectWithTag finds whichever
        // one is later made active.
        var rider = Make(name, active: false, tag: "Player");
        rider.AddComponent<CharacterControl>().speed = 10;
        rider.AddComponent<Animator>();
        rider.AddComponent<Rigidbody>();
        // This child's Collider is what the enter command passes to OnTriggerEnter.
        Make("Collider", rider, tag: "Collider").AddComponent<Collider>();
        Make("Follow", rider, tag: "Follow");
        return rider;
    }

    static void BuildGamePlay()
    {
        var camera = Make("Main Camera", tag: "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<MyFollow>();
        camera.transform.position = new Vector3(0, 0, 20);
        // Two extra cameras and a fade image, all inactive, shared by every level's Finish.
        var finishCams = new[] { Make("FinishCam", active: false), Make("FinishCam1", active: false), Make("FadeImage", active: false) };
        var manager = Make("GameManager");
        var gm = manager.AddComponent<GameManager>();
        gm.Players = new[] { Rider("Rider1"), Rider("Rider2") };
        gm.stars = Make("Stars");
        Numbered("Star", 3, gm.stars, false);
        gm.Controls = Make("Controls");
        gm.Levels = Make("Levels");
        // Level images and lives are top-level, named from 1; all lives start active, every level
        // image inactive.
        gm.LevelsImage = Numbered("LevelImage", 15, null, false);
        gm.Life = Numbered("Life", 3, null, true);
        gm.Loading = Make("Loading", active: false);
        gm.slider = Slider(gm.Loading);
        gm.RateUsDialogue = Make("RateUsDialogue", active: false);
        gm.DeathDialogue = Make("DeathDialogue", active: false);
        gm.WinDialogue = Make("WinDialogue", active: false);
        gm.reviveDialogue = Make("ReviveDialogue", active: false);
        // The Revive object is a child of the inactive revive dialogue, so a click reaches it only
        // while that dialogue shows.
        var revive = Make("Revive", gm.reviveDialogue).AddComponent<S_Rewardedvideo>();
        revive.gm = gm;
        NoVideo(revive);
        gm.AudioHandler = manager.AddComponent<AudioSource>();
        gm.buttonSound = new AudioClip { name = "button" };
        Make("InputManager").AddComponent<InputManager>();
        Make("DeathManger").AddComponent<DeathManger>();
        var runner = Make("Runner");
        runner.AddComponent<RunnerController>();
        runner.AddComponent<Animator>();
        runner.AddComponent<Rigidbody>();
        // Each of the 15 levels holds its own full course, and all start inactive under Levels, so
        // only a level a script turns on runs.
        foreach (var level in Numbered("Level", 15, gm.Levels, false)) {
            BuildCourse(level, gm, camera, finishCams);
        }
    }

    static void BuildCourse(GameObject level, GameManager gm, GameObject camera, GameObject[] finishCams)
    {
        // Each course gets one of every obstacle; both hints use JumpTutorial, told apart by which
        // image field is set.
        var hurdle = Make("Hurdle", level).AddComponent<Hurdle>();
        hurdle.AudioHandler = hurdle.gameObject.AddComponent<AudioSource>();
        hurdle.crashSound = new AudioClip { name = "crash" };
        var jump = Make("Jump", level).AddComponent<JumpTutorial>();
        jump.JumpImage = Make("JumpImage", jump.gameObject, false);
        var slide = Make("Slide", level).AddComponent<JumpTutorial>();
        slide.SlideImage = Make("SlideImage", slide.gameObject, false);
        var swing = Make("SwingHurdle", level).AddComponent<StopHurdle>();
        swing.Rotations = new[] { 60f, -60f };
        swing.Wait = 1;
        var wallHammer = Make("Hammers", level).AddComponent<WallHammer>();
        wallHammer.Hammers = Numbered("Hammer", 2, wallHammer.gameObject, true);
        foreach (var hammer in wallHammer.Hammers) {
            hammer.AddComponent<Animator>();
        }
        var octopus = Make("Octopus", level).AddComponent<OctopusMovementController>();
        // The octopus starts at x 110 with its target 5 units on at x 115 and speed 2; the ring
        // and watcher sit at fixed points nearby.
        octopus.transform.position = new Vector3(110, -2, 26.75f);
        octopus.target = Make("OctopusTarget", level).transform;
        octopus.target.position = new Vector3(115, -2, 26.75f);
        octopus.speed = 2;
        Make("Ring", level, tag: "Ring").transform.position = new Vector3(120, 0, 26.75f);
        Make("Watcher", level).AddComponent<RotateAround>().transform.position = new Vector3(110, 0, 16.75f);
        // Every level's Finish shares the gm, main camera and finish objects passed in from
        // BuildGamePlay.
        var finish = Make("Finish", level).AddComponent<ShowFinishCameras>();
        finish.CoroutineWait = 2;
        finish.gm = gm;
        finish.MainCam = camera;
        finish.FinishCam = finishCams[0];
        finish.FinishCam1 = finishCams[1];
        finish.FadeImage = finishCams[2];
    }
}
