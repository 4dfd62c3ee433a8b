/*
 * Plays the game through the host's typed commands and checks the printed lines, PlayerPrefs and
 * which named objects are active. Each test starts from an empty save, builds a scene with Menu or
 * Level, then feeds more commands with Run. The engine's static state carries over between Run
 * calls within a test, so later steps see the scene earlier steps left.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    // Each test starts as a new install: no saved progress, time running, a video ready.
    public GameTests()
    {
        // DeleteAll also rewrites PlayerPrefs.txt, so no save from an earlier test leaks in.
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        Application.hasQuit = false;
        Environment.SetEnvironmentVariable("S_ADS_NO_VIDEO", null);
        // Restores the GamePlay builder that ObstaclesMove swaps for one with no Ring tag.
        Program.Register();
    }

    // Runs typed commands through the host and returns what they printed.
    static string Run(params string[] commands)
    {
        var output = new StringWriter();
        // Output goes to a new writer for each call, so the returned text holds only what these
        // commands printed.
        Console.SetOut(output);
        foreach (var command in commands) {
            Program.Command(command);
        }
        return output.ToString();
    }

    static string Menu(params string[] commands)
    {
        // LoadScene prints "scene MainMenu" before Run redirects output, so that line is not in
        // the returned text.
        Engine.LoadScene("MainMenu");
        return Run(commands);
    }

    // Opens the level from the level list, with the levels up to it open.
    static string Level(int level, params string[] commands)
    {
        // Math.Max keeps a higher saved unlock, as WinningAnEarlierLevel needs with 9 open.
        PlayerPrefs.SetInt("UnlockLevels", Math.Max(level, PlayerPrefs.GetInt("UnlockLevels")));
        // PlayLevel only sets the scene to load; of the two frames in wait 0.04, the first ends by
        // building GamePlay and the second runs its Start methods.
        return Menu(new[] { "click MainMenu OnPlayPress", "wait 1", "click LevelSelection PlayLevel " + level, "wait 0.04" }.Concat(commands).ToArray());
    }

    static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    static bool Active(string name) => Find(name) != null;
    /// <summary>
    /// The first active Player-tagged object, which is whichever rider the level turned on.
    /// </summary>
    static CharacterControl Rider => GameObject.FindGameObjectWithTag("Player").GetComponent<CharacterControl>();

    [Fact]
    public void MenuShowsSavedTotalsAndRevealsButtonsLastFirst()
    {
        PlayerPrefs.SetInt("Stars", 7);
        PlayerPrefs.SetInt("coins", 50);
        // 0.68 s is 34 frames, and 0.04 s more is two, so each check catches one button just
        // before or after it appears.
        Menu("wait 0.68");
        Assert.Equal("7", Find("Stars").GetComponent<Text>().text);
        Assert.Equal("50", Find("Coins").GetComponent<Text>().text);
        Assert.True(Active("CoinsButton"));
        Assert.False(Active("MoreAppsButton"));
        Run("wait 0.04");
        Assert.True(Active("MoreAppsButton"));
        Assert.False(Active("RateButton"));
        Run("wait 2.1");
        Assert.True(Active("PlayButton"));
    }

    [Fact]
    public void PlayFillsTheLoadingBarThenOpensCharacterSelection()
    {
        Menu("click MainMenu OnPlayPress", "wait 0.5");
        // A range, not an exact fill, since it only checks the bar is partway after 25 frames.
        Assert.InRange(Find("Slider").GetComponent<Image>().fillAmount, 0.3f, 0.7f);
        Assert.Contains("scene CharacterSelection", Run("wait 0.5"));
    }

    [Fact]
    public void ExitDialogueHidesButtonsNoRevealsThemYesQuits()
    {
        Menu("wait 3", "click MainMenu onExitPress");
        Assert.True(Active("ExitDialogue"));
        Assert.False(Active("PlayButton"));
        Run("click MainMenu DoNotExitGame", "wait 0.02");
        Assert.False(Active("ExitDialogue"));
        Assert.True(Active("CoinsButton"));
        Assert.Contains("quit", Run("click MainMenu ExitGame"));
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void RateUsAndMoreAppsOpenTheStore()
    {
        var menu = Menu("click MainMenu onRateUsPress", "click MainMenu onMoreAppsPress");
        Assert.Contains("open https://play.google.com/store/apps/details?id=", menu);
        Assert.Contains("open https://play.google.com/store/apps/developer?id=", menu);
        Assert.Contains("open https://play.google.com/store/apps/details?id=", Level(1, "click GameManager onRateUsPress"));
    }

    [Fact]
    public void ChosenRiderIsSavedAndOnlyOpenLevelsStart()
    {
        PlayerPrefs.SetInt("UnlockLevels", 3);
        Menu("click MainMenu OnPlayPress", "wait 1", "click CharacterSelection SelectPlayer 1", "wait 0.02");
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerSelected"));
        Assert.False(Active("Lock3"));
        Assert.True(Active("Lock4"));
        Assert.Equal(new[] { "WatchVideo4" }, Engine.objects.Where(g => g.name.StartsWith("WatchVideo") && g.activeInHierarchy).Select(g => g.name));
        Assert.DoesNotContain("scene", Run("click LevelSelection PlayLevel 4", "wait 0.04"));
        Assert.Contains("scene GamePlay", Run("click LevelSelection PlayLevel 3", "wait 0.04"));
        Assert.Equal(3, PlayerPrefs.GetInt("LevelNo"));
        Assert.True(Active("Rider2"));
    }

    [Fact]
    public void LevelStartsWithChosenRiderAtSpawnAndLivesLeft()
    {
        PlayerPrefs.SetInt("PlayerSelected", 1);
        PlayerPrefs.SetInt("ChancesUsed", 1);
        Level(8);
        Assert.True(Active("Level8") && Active("LevelImage8"));
        Assert.False(Active("Rider1") || Active("Level1"));
        var position = Find("Rider2").transform.position;
        // With PlayerSelected 1 the second rider, Rider2, is the one placed at spawn.
        Assert.Equal((49f, -2.408f, 26.75f), (position.x, position.y, position.z));
        Assert.True(Active("Life1"));
        Assert.False(Active("Life2"));
    }

    [Theory]
    [InlineData(6, 3)]
    [InlineData(7, 2)]
    [InlineData(12, 1)]
    public void LivesFollowTheLevelBand(int level, int lives)
    {
        Level(level);
        Assert.Equal(lives, Enumerable.Range(1, 3).Count(i => Active("Life" + i)));
    }

    [Fact]
    public void ForwardBackwardAndStopDriveTheSpeedAndTheRider()
    {
        Level(1, "click InputManager Forward", "wait 0.2");
        // The third argument compares to 3 decimal places, absorbing float error from
        // frame-by-frame easing.
        Assert.Equal(0.925f, Rider.Val, 3);
        Assert.True(Rider.transform.position.x > 49);
        Run("click InputManager Stop", "wait 0.1");
        Assert.Equal(0.35f, Rider.Val, 3);
        Run("click InputManager Backward", "wait 0.4");
        Assert.Equal(-0.45f, Rider.Val, 3);
    }

    [Fact]
    public void SwipesJumpAndSlideUntilTheTouchAreaTurnsInvalid()
    {
        Assert.Contains("Rider1 animation Jump", Level(1, "click InputManager ValidTouch", "swipe 100 110"));
        Assert.Contains("Rider1 animation Slide", Run("swipe 110 100"));
        Assert.Contains("Rider1 animation Jump", Run("click InputManager InValidTouch", "wait 0.7", "swipe 100 110"));
        Assert.DoesNotContain("animation", Run("wait 0.06", "swipe 100 110"));
    }

    [Fact]
    public void HurdleCostsOneLifeAndReloadsTheLevel()
    {
        var crash = Level(1, "enter Hurdle", "enter Hurdle");
        // Two enters but one crash sound: the second contact must not count again.
        Assert.Single(crash.Split('\n'), l => l == "sound crash");
        Assert.Contains("Rider1 animation Death", crash);
        Assert.True(Rider.finished);
        // 1.3 s is 65 frames; the extra 0.02 gives the frame in which the queued load runs.
        Assert.Contains("scene GamePlay", Run("wait 1.3", "wait 0.02"));
        Assert.True(Active("Life2"));
        Assert.False(Active("Life3"));
    }

    [Fact]
    public void LosingTheLastLifeOffersTheRevive()
    {
        Level(12, "enter Hurdle", "wait 1.3");
        Assert.True(Active("ReviveDialogue"));
        Assert.False(Active("Controls"));
    }

    [Fact]
    public void FinishSlowsTimeThenTheWinRevealsStarsSavesAndUnlocks()
    {
        PlayerPrefs.SetInt("S1", 3);
        PlayerPrefs.SetInt("ChancesUsed", 1);
        Assert.Contains("Rider1 animation Win", Level(3, "enter Finish"));
        Assert.Equal(0.4f, Time.timeScale);
        Assert.True(Active("FinishCam"));
        Assert.False(Active("Main Camera") || Active("Controls"));
        Run("wait 5.02");
        Assert.True(Active("WinDialogue") && Active("RateUsDialogue") && Active("Main Camera"));
        // The tuple checks the level's stars, the total stars and the highest open level in one
        // assert.
        Assert.Equal((2, 5, 4), (PlayerPrefs.GetInt("S3"), PlayerPrefs.GetInt("Stars"), PlayerPrefs.GetInt("UnlockLevels")));
        Run("wait 2");
        Assert.True(Active("Star1") && Active("Star2"));
        Assert.False(Active("Star3"));
    }

    [Fact]
    public void WinningAnEarlierLevelKeepsLaterLevelsOpenAndAsksNoRating()
    {
        PlayerPrefs.SetInt("UnlockLevels", 9);
        Level(2, "enter Finish", "wait 5.02");
        Assert.Equal(9, PlayerPrefs.GetInt("UnlockLevels"));
        Assert.False(Active("RateUsDialogue"));
    }

    [Fact]
    public void NearTheFinishSwipesNoLongerJumpOrSlide()
    {
        // No line naming Rider1 means neither swipe fired an animation.
        Assert.DoesNotContain("Rider1", Level(1, "click GameManager FinishBehaviour", "click InputManager ValidTouch", "swipe 100 110", "swipe 110 100"));
    }

    [Fact]
    public void PauseStopsTimeAndResumeRestartsIt()
    {
        Level(1, "click InputManager Forward", "click GameManager Pause", "wait 0.2");
        // Frame scales deltaTime by Time.timeScale, so a stopped clock leaves the rider at its
        // spawn x of 49.
        Assert.Equal(49f, Rider.transform.position.x);
        Run("click GameManager Resume", "wait 0.2");
        Assert.True(Rider.transform.position.x > 49);
    }

    [Fact]
    public void NextRestartAndHomeGoThroughTheLoadingBar()
    {
        Level(4, "click GameManager Next", "wait 1.02");
        Assert.Equal(5, PlayerPrefs.GetInt("LevelNo"));
        Assert.True(Active("Level5"));
        Run("enter Hurdle", "wait 1.32", "click GameManager Restart", "wait 1.04");
        Assert.True(Active("Life3") && Active("Level5"));
        Assert.Contains("scene MainMenu", Run("click GameManager Home", "wait 1"));
    }

    [Fact]
    public void NextAfterTheLastLevelGoesHome()
    {
        Assert.Contains("scene MainMenu", Level(15, "click GameManager Next", "wait 1"));
    }

    [Fact]
    public void RewardedVideosGiveCoinsALevelAndARevive()
    {
        Menu("click EarnCoins ShowRewardedVideo earncoin");
        Assert.Equal("300", Find("Coins").GetComponent<Text>().text);
        Run("click MainMenu OnPlayPress", "wait 1", "click UnlockLevel ShowRewardedVideo unlockLevel");
        Assert.Equal(2, PlayerPrefs.GetInt("UnlockLevels"));
        Assert.False(Active("Lock2"));
        Assert.True(Active("WatchVideo3"));
        // Level 7 starts with two lives, so two crashes use them up and open the revive dialogue.
        Level(7, "enter Hurdle", "wait 1.32", "enter Hurdle", "wait 1.3", "click Revive ShowRewardedVideo revive", "wait 0.04");
        Assert.True(Active("Life2") && !Active("ReviveDialogue"));
    }

    [Fact]
    public void UnlockVideoStopsAtLevelFifteen()
    {
        PlayerPrefs.SetInt("UnlockLevels", 15);
        Menu("click MainMenu OnPlayPress", "wait 1", "click UnlockLevel ShowRewardedVideo unlockLevel");
        Assert.Equal(15, PlayerPrefs.GetInt("UnlockLevels"));
        Assert.DoesNotContain(Engine.objects, g => g.name.StartsWith("WatchVideo") && g.activeInHierarchy);
    }

    [Fact]
    public void WithNoVideoTheNoVideoDialogueShows()
    {
        // The constructor clears this again, so later tests have a video ready.
        Environment.SetEnvironmentVariable("S_ADS_NO_VIDEO", "1");
        Menu("click EarnCoins ShowRewardedVideo earncoin");
        Assert.True(Active("NoVideo"));
        Assert.Equal(0, PlayerPrefs.GetInt("coins"));
    }

    [Fact]
    public void TutorialFreezesTimeUntilASwipeOfOver15Pixels()
    {
        // Only the hint that shows reacts, and only to a swipe its way.
        Assert.DoesNotContain("animation", Level(1, "swipe 100 130", "enter Jump", "swipe 100 115", "swipe 100 80"));
        // A scale of 0 makes every deltaTime 0, freezing movement while the hint waits.
        Assert.Equal(0, Time.timeScale);
        Assert.True(Active("JumpImage"));
        // A 16-pixel swipe passes where 15 did not, so the limit is strictly over 15.
        Assert.Contains("Rider1 animation Jump", Run("swipe 100 116"));
        Assert.Equal(1, Time.timeScale);
        Assert.False(Active("JumpImage"));
        Assert.Contains("Rider1 animation Slide", Run("enter Slide", "swipe 100 84"));
    }

    [Fact]
    public void ObstaclesMove()
    {
        Assert.Contains(" animation Play", Level(1, "wait 2.1"));
        Assert.InRange(Find("Octopus").transform.position.x, 110.1f, 115f);
        Assert.Equal(45f, Find("Watcher").transform.localRotation.eulerAngles.y, 3);
        Run("wait 1.9");
        Assert.Equal(60f, Find("SwingHurdle").transform.localRotation.eulerAngles.z);
        Run("wait 1");
        Assert.InRange(Find("SwingHurdle").transform.localRotation.eulerAngles.z, -60f, 59f);
        // A watcher whose ring is not there yet keeps looking for it.
        var build = Engine.scenes["GamePlay"];
        // The replaced builder runs the normal one, then strips the Ring tag so the watcher finds
        // nothing at first.
        Engine.scenes["GamePlay"] = () => { build(); Engine.objects.Where(g => g.tag == "Ring").ToList().ForEach(g => g.tag = "Untagged"); };
        // Engine.Call prints "exception in" for a script that throws, so this shows no Update
        // failed without the ring.
        Assert.DoesNotContain("exception", Level(1));
        Find("Ring").tag = "Ring";
        Run("wait 0.04");
        Assert.Equal(45f, Find("Watcher").transform.localRotation.eulerAngles.y, 3);
    }

    [Fact]
    public void CameraFollowsTheRider()
    {
        Level(1, "click InputManager Forward", "wait 0.5");
        var camera = Find("Main Camera").transform.position;
        // Exact equality holds because the camera's offset from the rider is fixed at 4 in x and
        // 0.5 in y.
        Assert.Equal((Rider.transform.position.x + 4, Rider.transform.position.y + 0.5f), (camera.x, camera.y));
    }

    [Fact]
    public void RunnerEasesMovZAndSwipesOfOver70PixelsJumpOrSlide()
    {
        Level(1, "click Runner moveForward");
        var animator = Find("Runner").GetComponent<Animator>();
        Assert.Equal(0.8f, animator.floats["MovZ"], 3);
        Run("click Runner StopPlayer", "wait 0.02");
        Assert.Equal(0.752f, animator.floats["MovZ"], 3);
        Assert.Contains("Runner animation Jump", Run("swipe 100 171"));
        // A 70-pixel swipe does nothing and 71 jumps, so the Runner's limit is strictly over 70.
        Assert.DoesNotContain("Runner", Run("swipe 100 170"));
        Assert.Contains("Runner animation Slide", Run("swipe 100 29"));
    }
}
