/*
 * Checks the parts that run without a loaded scene: the coin, ball, date, achievement and settings
 * stores kept in PlayerPrefs, GameData's level progress, the number, date, colour and component
 * helpers, and the level encryption that writes files. Each store test first clears PlayerPrefs,
 * so the values read back are the defaults plus that test's own writes. The encryption test works
 * in a new temp directory, made the current directory, and restores the old one in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What needs no scene: stores, helpers, the level encryption.
/// </summary>
public class DataTests
{
    [Fact]
    public void CoinsAndBalls()
    {
        PlayerPrefs.DeleteAll();
        // PlusCoin returns the new total, so a first +1 giving 11 on cleared prefs shows the
        // default balance is 10; +5 then gives 16.
        Assert.Equal(11, DataManager.PlusCoin());
        Assert.Equal(16, DataManager.PlusCoin(5));
        // 16 − 20 leaves −4, so MinusCoin does not stop at zero; PlusCoin(0) reads the balance
        // without changing it.
        DataManager.MinusCoin(20);
        Assert.Equal(-4, DataManager.PlusCoin(0));
        DataManager.SetCoin(3);
        Assert.Equal(3, DataManager.PlusCoin(0));

        // On cleared prefs ball8 counts as owned and is the current ball, while ball1 is not
        // owned.
        Assert.True(DataManager.ContainBall("ball8"));
        Assert.False(DataManager.ContainBall("ball1"));
        Assert.Equal("ball8", DataManager.GetCurrentBall());

        // The new-ball list is stored as names joined by '-' in the order added; adding ball3 a
        // second time leaves one entry.
        DataManager.AddNewBall("ball3");
        DataManager.AddNewBall("ball5");
        DataManager.AddNewBall("ball3");
        Assert.Equal("ball3-ball5", DataManager.GetNewBall());
        Assert.True(DataManager.NewBallContain("ball5"));
        // Removing the first name drops its separator too, leaving just "ball5".
        DataManager.RemoveNewBall("ball3");
        Assert.Equal("ball5", DataManager.GetNewBall());
        Assert.False(DataManager.NewBallContain("ball3"));
    }

    [Fact]
    public void DatesCountsAndAchievements()
    {
        PlayerPrefs.DeleteAll();
        // When never stored, LastInvite and LastShare read back as about now and lastBonus as
        // about one day ago; the one-minute tolerance covers the time between the getter and
        // DateTime.Now.
        Assert.True((DateTime.Now - DataManager.LastInvite).Duration() < TimeSpan.FromMinutes(1));
        Assert.True((DateTime.Now - DataManager.LastShare).Duration() < TimeSpan.FromMinutes(1));
        Assert.True((DateTime.Now.AddDays(-1) - DataManager.lastBonus).Duration() < TimeSpan.FromMinutes(1));
        Assert.Equal(0, DataManager.InviteCount);

        // AchievementCount with a value sets the count and AchievementCountPlus adds to it, a
        // negative amount subtracting: 2 + 3 − 1 = 4. An unknown name reads 0.
        DataManager.AchievementCount("jump", 2);
        DataManager.AchievementCountPlus("jump", 3);
        DataManager.AchievementCountPlus("jump", -1);
        Assert.Equal(4, DataManager.AchievementCount("jump"));
        Assert.Equal(0, DataManager.AchievementCount("run"));
    }

    [Fact]
    public void StatesKeysMusicAdsAndHighScore()
    {
        PlayerPrefs.DeleteAll();
        // On cleared prefs an unknown package has state 0, no key is set, ads are not removed and
        // music is on.
        Assert.Equal((AppInstallSate)0, DataManager.GetAppState("com.a"));
        Assert.False(DataManager.isKey("HoldJump"));
        Assert.False(DataManager.ISRemoveAds());

        Assert.True(DataManager.GetMusic() && DataManager.Music());
        DataManager.SetMusic(false);
        Assert.False(DataManager.GetMusic() || DataManager.Music());

        // SetHightScore both stores the score under ENDLESS_HIGH_SCORE and reports it to Social
        // with a leaderboard id, which Social.Reported records.
        DataManager.SetHightScore(42);
        Assert.Equal(42, PlayerPrefs.GetInt("ENDLESS_HIGH_SCORE"));
        Assert.Contains((42L, "CgkIxZG_4awfEAIQCA"), Social.Reported);
    }

    [Fact]
    public void GameDataStarsScoresAndUnlockReadBack()
    {
        PlayerPrefs.DeleteAll();
        var data = new GameData();
        Assert.Equal(1, data.CurrentUnlockLevel);
        Assert.Equal(0, data.GetLevelStar(3));
        // Levels 1 and 20 add up to 150 while level 21's 1000 is left out, so GetTotalScore counts
        // levels 1 to 20 only.
        data.SetLevelScore(1, 100);
        data.SetLevelScore(20, 50);
        data.SetLevelScore(21, 1000);
        Assert.Equal(150, data.GetTotalScore());
        // UpdateLevelUnlock only raises the value: 2 after 4 leaves 4. A new GameData also reading
        // 4 shows the unlock level is kept in prefs.
        data.UpdateLevelUnlock(4);
        data.UpdateLevelUnlock(2);
        Assert.Equal(4, data.CurrentUnlockLevel);
        Assert.Equal(4, new GameData().CurrentUnlockLevel);
    }

    [Fact]
    public void FormatChipAndDates()
    {
        // Below a million FormatChip prints the number as is; from a million up it prints millions
        // with up to two decimals (2000000 → 2M, 1234567 → 1.23M, 1050000 → 1.05M). The expected
        // strings come from float.ToString, so they follow the current culture.
        Assert.Equal("999999", Joker2XUtils.FormatChip(999999));
        Assert.Equal("2M", Joker2XUtils.FormatChip(2000000));
        Assert.Equal((1.23f).ToString() + "M", Joker2XUtils.FormatChip(1234567));
        Assert.Equal((1.05f).ToString() + "M", Joker2XUtils.FormatChip(1050000));

        // CurrentTime is in Unix milliseconds. SetDeltaTime with a time one minute ahead moves it
        // forward by 60000 ms, and the last call sets it back to the real clock for later tests.
        long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        Assert.InRange(DateUtils.CurrentTime - now, -1000, 1000);
        DateUtils.SetDeltaTime(now + 60000);
        Assert.InRange(DateUtils.CurrentTime - now, 59000, 61000);
        DateUtils.SetDeltaTime(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
    }

    [Fact]
    public void ColorsAlphaRandomAndAnimatorParameters()
    {
        // A hex string gives its colour; text that cannot be parsed gives opaque white.
        Color red = "#FF0000".TryParseColorString();
        Assert.Equal(new[] { 1f, 0f, 0f, 1f }, new[] { red.r, red.g, red.b, red.a });
        Color none = "no colour".TryParseColorString();
        Assert.Equal(new[] { 1f, 1f, 1f, 1f }, new[] { none.r, none.g, none.b, none.a });

        var go = new GameObject("Alpha");
        var image = go.AddComponent<Image>();
        image.color = new Color(0.2f, 0.4f, 0.6f, 1);
        // SetAlpha changes only alpha, keeping the RGB of the Image and of the SpriteRenderer,
        // whose colour starts white; on a CanvasGroup it sets alpha.
        image.SetAlpha(0.5f);
        Assert.Equal(new[] { 0.2f, 0.4f, 0.6f, 0.5f }, new[] { image.color.r, image.color.g, image.color.b, image.color.a });
        var render = go.AddComponent<SpriteRenderer>();
        render.SetAlpha(0.25f);
        Assert.Equal(0.25f, render.color.a);
        Assert.Equal(1f, render.color.r);
        var group = go.AddComponent<CanvasGroup>();
        group.SetAlpha(0.1f);
        Assert.Equal(0.1f, group.alpha);

        // On an empty list GetRandomElement returns the element type's default, here 0.
        Assert.Equal(0, new List<int>().GetRandomElement());
        Assert.Contains(new List<int> { 1, 2, 3 }.GetRandomElement(), new[] { 1, 2, 3 });

        var animator = go.AddComponent<Animator>();
        animator.parameters = new[] { new AnimatorControllerParameter { name = "Jump", type = AnimatorControllerParameterType.Trigger } };
        // Name and type must both match: the same "Jump" parameter checked as Bool is false.
        Assert.True(animator.HasParameterOfType("Jump", AnimatorControllerParameterType.Trigger));
        Assert.False(animator.HasParameterOfType("Jump", AnimatorControllerParameterType.Bool));
    }

    [Fact]
    public void EncryptMapsWritesEachLevelEncrypted()
    {
        // EncryptMaps writes under the relative path C:/cache, so a fresh temp directory becomes
        // the current directory and that path is created inside it.
        string old = Directory.GetCurrentDirectory();
        string dir = Path.Combine(Path.GetTempPath(), "bounce-enc-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "C:", "cache"));
        Directory.SetCurrentDirectory(dir);
        try
        {
            var manager = new GameObject("Levels").AddComponent<LevelDataAssetManager>();
            manager.EncryptKey = "secret";
            // The first asset's name has spaces around it; the file read back as tempLevel1.txt
            // shows the name is trimmed before it is used.
            manager.LevelAssets = new[] { new TextAsset("<map level1/>") { name = " Level1 " }, new TextAsset("<map level2/>") { name = "Level2" } };
            manager.EncryptMaps();
            foreach (string level in new[] { "Level1", "Level2" })
            {
                string written = File.ReadAllText(Path.Combine(dir, "C:", "cache", "temp" + level + ".txt"));
                // Checks only that the plain map text is not in the file; the content is not
                // decoded.
                Assert.DoesNotContain("<map", written);
            }
        }
        finally
        {
            Directory.SetCurrentDirectory(old);
            Directory.Delete(dir, true);
        }
    }
}
