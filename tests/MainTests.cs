/*
 * Plays the endless scene main through the host's commands and checks its controllers: the menu
 * labels and music toggle, the map being painted and recycled, jumping, the giant form, coins,
 * death and restart, pause, and the side panels. Run executes command lines in order and returns
 * what they logged. Put takes a unit from the object pooler, parents it to the level container and
 * sets it a whole number of columns ahead of the ball, so a test can cause a collision without
 * depending on the generated map. Go starts a run from the menu and closes the tutorial, and Peak
 * measures the highest point the ball reaches after some input.
 */
using System;
using System.IO;
using System.Linq;
using BouncePlayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The endless scene `main`, and the public calls of its controllers, driven through the Player's commands.</summary>
public class MainTests
{
    static string Run(params string[] lines)
    {
        return TestHost.Output(() =>
        {
            foreach (var l in lines)
            {
                Host.Exec(l);
            }
        });
    }

    static GameObject Obj(string name) => Engine.Objects.First(o => o.name == name);
    static bool Shown(string name) => Obj(name).activeInHierarchy;
    static string Text(string name) => Obj(name).GetComponent<Text>().text;
    static BaseCharacterController Ball => BaseCharacterController.Instance;

    /// <summary>A fresh start on the endless scene's menu; the HoldJump block already seen, so block 11 opens the map.</summary>
    static void Menu(string ball = "ball8")
    {
        TestHost.Start();
        DataManager.setKey("HoldJump", true);
        DataManager.SetCurrentBall(ball);
        Run("frames 2");
    }

    static string Go()
    {
        Menu();
        return Run("click Start", "click CloseTutorial");
    }

    /// <summary>A pooled unit placed as GameController.paint does, `ahead` columns before the ball.</summary>
    static GameObject Put(string type, int ahead, int row)
    {
        var go = GameController.Instance.objectPooler.GetPooledGameObjectOfType(type);
        go.transform.SetParent(GameController.Instance._levelContainer);
        // x is the ball's x rounded to a whole column plus ahead; row is used as y as it is.
        go.transform.localPosition = new Vector3(Mathf.Round(Ball.transform.position.x) + ahead, row);
        go.SetActive(true);
        return go;
    }

    static float Peak(params string[] input)
    {
        Go();
        Run(input);
        float top = 0;
        // Steps one frame at a time so the height is sampled every frame for 70 frames.
        for (int i = 0; i < 70; i++)
        {
            Host.Exec("frames 1");
            top = Mathf.Max(top, Ball.transform.position.y);
        }
        return top;
    }

    [Fact]
    public void MenuShowsScoreCoinsAndMusicToggleLasts()
    {
        // A prefs file of this test's own: after DeleteAll, Host.Start(prefs) loads it again, so
        // the music toggle still being off shows that setting was written to the file.
        var prefs = Path.Combine(Path.GetTempPath(), "bounce-main-" + Guid.NewGuid().ToString("N") + ".txt");
        PlayerPrefs.DeleteAll();
        Host.Start(prefs);
        PlayerPrefs.SetInt("ENDLESS_HIGH_SCORE", 42);
        PlayerPrefs.SetInt("COIN", 7);
        var screen = Run("frames 2", "screen");
        // The menu labels show the stored high score and coin count.
        Assert.Contains("HighScore: High Score: 42m", screen);
        Assert.Contains("MenuCoins: 7", screen);
        // Music off sets the master volume to −80; switching it back on plays a music sound and
        // sets it to 1.
        Run("toggle Music");
        Assert.Equal(-80, MusicManager.Instance.MasterVolume);
        PlayerPrefs.DeleteAll();
        Host.Start(prefs);
        Run("frames 2");
        Assert.False(Obj("Music").GetComponent<Toggle>().isOn);
        Assert.Matches("sound: music[12]", Run("toggle Music"));
        Assert.Equal(1, MusicManager.Instance.MasterVolume);
        Assert.True(DataManager.GetMusic());
    }

    [Fact]
    public void RunStreamsTheMapAndRecyclesIt()
    {
        // ball2 is chosen so the sprite check shows the chosen ball's first sprite, ending in _1,
        // is the one applied.
        Menu("ball2");
        Run("click Start", "frames 30");
        Assert.True(Shown("TutorialPanel"));
        // While the tutorial is shown the ball has not moved.
        Assert.Equal(0, BaseCharacterController.distanceTraveled);
        Assert.Equal(ResoucesManager.spriteDict["ball2_1"], Ball.GetComponent<SpriteRenderer>().sprite);
        Run("click CloseTutorial", "frames 10");
        Assert.False(Shown("TutorialPanel"));
        // A box in the ball's own column is behind it once the run goes on; 90 frames later it has
        // been deactivated, which is the recycling.
        var behind = Put("Box", 0, 3);
        Run("frames 50");
        // About 6 units after 50 frames; the Distance label shows currentPosX followed by " m",
        // and the ground keeps to the ball's x.
        Assert.InRange(BaseCharacterController.distanceTraveled, 5, 7);
        Assert.Equal(GameController.currentPosX + " m", Text("Distance"));
        Assert.Equal(BaseCharacterController.distanceTraveled, Obj("Ground").transform.position.x, 1);
        var level = GameController.Instance._levelContainer;
        var painted = Engine.Objects.Where(o => o.activeSelf && o.transform.parent == level).Select(o => o.name).ToList();
        Assert.Contains("Gold", painted);
        Assert.Contains("Box", painted);
        Run("frames 40");
        Assert.False(behind.activeSelf);
    }

    [Fact]
    public void TapJumpsHeldTapHigherAndReleaseEndsTheHold()
    {
        // 1.82 is the ball's height at rest. A one-frame tap lifts it more than a unit above that
        // and a 15-frame hold more than half a unit higher still; a second press three frames
        // after the release does not add height, peaking like the single tap.
        float rest = 1.82f;
        float small = Peak("tap 1");
        float held = Peak("tap 15");
        float released = Peak("tap 1", "frames 3", "tap 15");
        Assert.True(small > rest + 1);
        Assert.True(held > small + 0.5f);
        Assert.Equal(small, released, 1);
    }

    [Fact]
    public void GiantBreaksObstaclesUntilNormalTransformer()
    {
        var output = Go();
        // Touching the GiantTransformer one column ahead sets GiantState and swaps to the _2
        // sprite; the NormalTransformer later sets the _1 sprite back.
        Put("GiantTransformer", 1, 2);
        Run("frames 15");
        Assert.True(Ball.GiantState);
        Assert.Equal(ResoucesManager.spriteDict["ball8_2"], Ball.GetComponent<SpriteRenderer>().sprite);
        var box = Put("Box", 2, 2);
        var at = box.transform.position;
        output = Run("frames 25");
        // The box counts as broken if it was disabled or moved, and the ball survives it.
        Assert.True(!box.activeSelf || box.transform.position != at);
        Assert.True(Ball.gameObject.activeSelf);
        Assert.Contains("sound: destroy_block", output);
        Assert.Contains(Engine.Objects, o => o.name == "ObstacleDieParticale" && o.activeSelf);
        Put("NormalTransformer", 1, 2);
        Run("frames 15");
        Assert.False(Ball.GiantState);
        Assert.Equal(ResoucesManager.spriteDict["ball8_1"], Ball.GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void CoinTouchedIsCountedAndStored()
    {
        Go();
        // 10 is read when no coin balance is stored.
        int coins = PlayerPrefs.GetInt("COIN", 10);
        Put("Gold", 1, 2);
        var output = Run("frames 15");
        Assert.Equal(coins + 1, PlayerPrefs.GetInt("COIN"));
        Assert.Equal((coins + 1).ToString(), Text("Coins"));
        // Splitting into trimmed lines requires a line that is exactly "sound: coin", since
        // "sound: coin_pop" would also contain that text.
        Assert.Contains("sound: coin", output.Split('\n').Select(l => l.Trim()));
        Assert.Contains("sound: coin_pop", output);
        Assert.Contains(Engine.Objects, o => o.name == "CoinPickup" && o.activeSelf);
    }

    [Fact]
    public void DeathKeepsHighScoreAndRestarts()
    {
        Go();
        // The 40 frames first let the ball travel, so the score is above zero when it meets the
        // box.
        Run("frames 40");
        Put("Box", 2, 2);
        var output = Run("frames 20");
        int score = GameController.currentPosX;
        Assert.False(Ball.gameObject.activeSelf);
        Assert.Contains("sound: end_game", output);
        Assert.Contains(Engine.Objects, o => o.name == "DieParticale" && o.activeSelf);
        Assert.True(score > 0);
        // On death the distance becomes the high score and is reported; within 200 frames a new
        // game starts at distance 0 with the tutorial shown and the new high score on the label.
        Assert.Equal(score, PlayerPrefs.GetInt("ENDLESS_HIGH_SCORE"));
        Assert.Contains("score reported: " + score, output);
        output = Run("frames 200");
        Assert.Contains("START NEW GAME", output);
        Assert.True(Ball.gameObject.activeSelf);
        Assert.Equal(0, BaseCharacterController.distanceTraveled);
        Assert.True(Shown("TutorialPanel"));
        Assert.Equal("High Score: " + score + "m", Text("HighScore"));
    }

    [Fact]
    public void PauseResumeMenuAndEscape()
    {
        Go();
        // The looping AudioSource is the music track.
        var music = MusicManager.Instance.GetComponents<AudioSource>().First(s => s.loop);
        Run("click Pause", "frames 10");
        float x = BaseCharacterController.distanceTraveled;
        Assert.True(Shown("PausePanel"));
        Assert.False(music.isPlaying);
        Run("frames 10");
        // Paused for 10 more frames, the distance has not grown.
        Assert.Equal(x, BaseCharacterController.distanceTraveled);
        Run("click Resume", "frames 10");
        Assert.False(Shown("PausePanel"));
        Assert.True(music.isPlaying);
        Assert.True(BaseCharacterController.distanceTraveled > x);
        // Escape opens and closes the pause panel, and the pause command opens it too.
        Run("key Escape");
        Assert.True(Shown("PausePanel"));
        Run("key Escape");
        Assert.False(Shown("PausePanel"));
        Run("pause");
        Assert.True(Shown("PausePanel"));
        Run("resume", "click MainMenu");
        Assert.True(Shown("Menu"));
        Assert.False(Shown("InGame"));
        // Escape first closes the spin panel; a second Escape on the menu loads Home.
        Run("click Spin", "key Escape");
        Assert.False(Shown("SpinPanel"));
        Assert.Contains("scene: Home", Run("key Escape", "frames 2"));
    }

    [Fact]
    public void SpinInventoryLeaderboard()
    {
        Menu();
        Run("click Spin");
        Assert.True(Shown("SpinPanel"));
        Assert.False(Shown("ButtonPanel"));
        Run("click CloseSpin");
        Assert.False(Shown("SpinPanel"));
        Assert.True(Shown("ButtonPanel"));
        Assert.Contains("leaderboard shown", Run("click LeaderboardMain"));
        // Inventory logs this error and still hides the button panel.
        Assert.Contains("ERROR: WHAT", Run("click Inventory"));
        Assert.False(Shown("ButtonPanel"));
    }

    [Fact]
    public void TutorialGuidesRecycleConditionAndRestartUI()
    {
        Go();
        var gc = GameController.Instance;
        gc.ShowJumpTutorial("Tap to jump");
        Assert.True(Shown("JumpGuide"));
        Assert.Equal("Tap to jump", Text("GuideText"));
        gc.HideJumpTutorial();
        Assert.False(Shown("JumpGuide"));
        gc.ShowHoldJumpTutorial("Hold to jump higher");
        Assert.Equal("Hold to jump higher", Text("GuideText"));
        gc.HideHoldJumpTutorial();
        Assert.False(Shown("JumpGuide"));
        var gsc = GameSceneController.Instance;
        // Bounds 20 units to the left pass the recycle check and bounds at the origin do not, both
        // with 3 as the second argument.
        Assert.True(gsc.CheckRecycleCondition(new Bounds(new Vector3(-20, 0), Vector3.one), 3));
        Assert.False(gsc.CheckRecycleCondition(new Bounds(Vector3.zero, Vector3.one), 3));
        // RestartUI goes back to the menu; the high score is 0 as no run has ended yet.
        gsc.RestartUI();
        Assert.True(Shown("Menu"));
        Assert.False(Shown("InGame"));
        Assert.Equal("High Score: 0m", Text("HighScore"));
    }
}
