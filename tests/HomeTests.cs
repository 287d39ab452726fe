/*
 * Drives the Home scene through the test host: the loading scene moving on, the start-up requests
 * and the ball's kick, the paged level select, the level buttons, and the other buttons with
 * Escape. Home() clears UIHome's static onLevelSelect before loading, as a static flag set in one
 * test would otherwise carry into the next scene, and runs one frame so the scene has started.
 * TestHost.Answer supplies the bodies of web requests, and TestHost.Output returns what is logged
 * while an action runs.
 */
using System.Linq;
using BouncePlayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeTests
{
    /// <summary>
    /// PlayerPrefs key under which the level-select page is cached.
    /// </summary>
    const string PageKey = "CACHED_CURRENTGAMEPANEL_INDEX";

    static UIHome Home()
    {
        UIHome.onLevelSelect = false;
        Engine.LoadScene("Home");
        Engine.Frame();
        return Object.FindObjectOfType<UIHome>();
    }

    static GameObject Obj(string name)
    {
        return Engine.Objects.First(o => o.name == name);
    }

    static bool Interactable(string name)
    {
        return Obj(name).GetComponent<Button>().interactable;
    }

    [Fact]
    public void LoadingMovesOnToMain()
    {
        // TestHost.Start opens on Loading, which switches to main within two frames.
        TestHost.Start();
        Assert.Equal("Loading", Engine.CurrentScene);
        Host.Exec("frames 2");
        Assert.Equal("main", Engine.CurrentScene);
    }

    [Fact]
    public void OpeningSignsInFetchesFlagsAndAdsAndKicksTheBall()
    {
        TestHost.Start();
        // With no answer set the requests fail with "WWW Error", leaving both Context flags on and
        // no ads cached.
        string log = TestHost.Output(() =>
        {
            Home();
            TestHost.FramesUntil(() => TestHost.Log.ToString().Contains("WWW Error"));
        });
        Assert.Contains("leaderboard sign-in", log);
        Assert.Contains("WWW Error", log);
        Assert.True(Context.isEnableOnline && Context.isFacebook);
        Assert.Empty(DataManager.GetCachedAds());

        TestHost.Start();
        // The bounce.txt request gets a config that turns both flags off; every other request gets
        // an apps list of one entry, whose zorder and gold strings are read as the numbers 2 and
        // 5.
        TestHost.Answer = request => request.Contains("bounce.txt") ? "{\"video\":false,\"facebook\":false}"
            : "{\"_embedded\":{\"apps\":[{\"id\":\"1\",\"appId\":\"a\",\"packageName\":\"p\",\"description\":\"d\",\"icon\":\"i\",\"name\":\"n\",\"url\":\"u\",\"displayApp\":\"x\",\"zorder\":\"2\",\"gold\":\"5\"}]}}";
        var ui = Home();
        TestHost.FramesUntil(() => !Context.isFacebook && DataManager.GetCachedAds().Count > 0);
        Assert.False(Context.isEnableOnline || Context.isFacebook);
        var app = DataManager.GetCachedAds().Single();
        Assert.Equal(("n", "u", 2, 5), (app.Name, app.URL, app.zOrder, app.Gold));

        // The kick is timed from the scene's start, whatever the answers took.
        TestHost.Start();
        ui = Home();
        float before = 0, after = 0;
        // Keeps the highest upward speed up to 2.9 s and then up to 3.4 s; below 1 before and
        // above 1 after places the kick between the two times.
        TestHost.FramesUntil(() => { before = Mathf.Max(before, ui.ball.velocity.y); return Time.time > 2.9f; });
        TestHost.FramesUntil(() => { after = Mathf.Max(after, ui.ball.velocity.y); return Time.time > 3.4f; });
        Assert.True(before < 1 && after > 1, before + " " + after);
    }

    [Fact]
    public void LevelSelectPagesAndKeepsThePage()
    {
        TestHost.Start();
        // A cached page past the end is clamped to the last panel.
        PlayerPrefs.SetInt(PageKey, 99);
        var ui = Home();
        int last = ui.gameLevelPanels.Length - 1;
        Assert.True(last >= 1);
        Assert.Equal(last, ui.currentGameLevelPanelIndex);

        Host.Exec("click Play");
        Host.Exec("frames 70");
        // After 70 frames the slide into level select has ended with the main panel at x −1306.
        // Next is disabled on the last page, and clicking it only logs that.
        Assert.Equal(-1306, ui.PanelMain.anchoredPosition.x, 1);
        Assert.False(Interactable("Next"));
        Assert.Contains("Next is disabled", TestHost.Output(() => Host.Exec("click Next")));

        // One Prev per page from the last reaches page 0. The panels are then stacked with page 0
        // at the origin and page 1 a thousand units below, and the dot of the current page is
        // white, the others gray.
        for (int i = 0; i < last; i++)
        {
            Host.Exec("click Prev");
        }
        Host.Exec("frames 70");
        Assert.Equal(0, ui.currentGameLevelPanelIndex);
        Assert.False(Interactable("Prev"));
        Assert.True(Interactable("Next"));
        Assert.Equal(Vector2.zero, ui.gameLevelPanels[0].anchoredPosition);
        Assert.Equal(new Vector2(0, -1000), ui.gameLevelPanels[1].anchoredPosition);
        Assert.Equal(Color.white, ui.gameLevelPanelsDots[0].color);
        Assert.Equal(Color.gray, ui.gameLevelPanelsDots[1].color);

        // Next moves to page 1, and leaving through Endless stores that page under PageKey.
        Host.Exec("click Next");
        Host.Exec("click Endless");
        Assert.Equal(1, PlayerPrefs.GetInt(PageKey));
    }

    [Fact]
    public void LevelButtonsShowProgress()
    {
        TestHost.Start();
        var data = SingletonClass<GameData>.Instance;
        // Level 2 unlocked and two stars on level 1: earned stars show white, the rest black, and
        // buttons above the unlock level are not interactable.
        data.CurrentUnlockLevel = 2;
        data.SetLevelStar(1, 2);
        Home();
        Assert.Equal("1", Obj("Level1Text").GetComponent<Text>().text);
        Assert.Equal(Color.white, Obj("Level1Star2").GetComponent<Image>().color);
        Assert.Equal(Color.black, Obj("Level1Star3").GetComponent<Image>().color);
        Assert.Equal(Color.black, Obj("Level2Star1").GetComponent<Image>().color);
        Assert.True(Interactable("Level2"));
        Assert.False(Interactable("Level3"));

        // UnlockAll makes every level playable; ResetAll sets progress back, so level 2 is locked
        // again.
        Host.Exec("click UnlockAll");
        Assert.True(Interactable("Level3"));
        Host.Exec("click ResetAll");
        Assert.False(Interactable("Level2"));

        // Clicking a level button sets currentLevel to that level and loads Play.
        data.currentLevel = 0;
        Host.Exec("click Level1");
        Assert.Equal(1, data.currentLevel);
        Assert.Equal("Play", Engine.CurrentScene);
    }

    [Fact]
    public void OtherButtonsAndEscape()
    {
        TestHost.Start();
        Home();
        Host.Exec("click Play");
        Assert.True(UIHome.onLevelSelect);
        // Escape in level select goes back to the main menu.
        Host.Exec("key Escape");
        Assert.False(UIHome.onLevelSelect);

        string log = TestHost.Output(() =>
        {
            Host.Exec("click Rate");
            Host.Exec("click Leaderboard");
            // On the main menu Escape opens the quit dialog; answering YES sets QuitRequested.
            Host.Exec("key Escape");
        });
        Assert.Contains("open url: market://details?id=com.classic.bounce", log);
        Assert.Contains("leaderboard shown", log);
        Assert.Contains("dialog: Quit the game", log);
        Assert.Contains("[NO / YES]", log);
        Assert.False(Host.Exec("answer YES"));
        Assert.True(Engine.QuitRequested);

        TestHost.Start();
        Home();
        // Endless loads the endless scene main.
        Host.Exec("click Endless");
        Assert.Equal("main", Engine.CurrentScene);
    }
}
