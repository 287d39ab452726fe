/*
 * Persists player state in PlayerPrefs: coins, high score, owned and newly unlocked balls, the
 * music setting, invite and share counters with their timestamps, the daily bonus time,
 * achievement counters, per-package install states and a cached list of promoted apps parsed from
 * JSON. Almost every setter calls PlayerPrefs.Save right after writing, so the value reaches
 * storage immediately. Ball lists are stored as single strings joined with '-', and timestamps are
 * stored as FileTime numbers in string form.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

public class DataManager
{
    public const string MUSIC_KEY = "MUSIC_KEY";
    const string LAST_INVITE = "LAST_INVITE";
    const string INVITE_COUNT = "INVITE_COUNT";
    public static int InviteCount
    {
        get { return PlayerPrefs.GetInt(INVITE_COUNT, 0); }

        set { PlayerPrefs.SetInt(INVITE_COUNT, value); PlayerPrefs.Save(); }
    }

    public static DateTime LastInvite
    {
        get
        {
            // When nothing is stored, the default string is the current time, so a never-set
            // LastInvite reads as now; the default is not written back.
            string str = PlayerPrefs.GetString(LAST_INVITE, DateTime.Now.ToFileTime() + "");
            return DateTime.FromFileTime(long.Parse(str));
        }

        set { PlayerPrefs.SetString(LAST_INVITE, value.ToFileTime() + ""); PlayerPrefs.Save(); }
    }

    //===========================
    const string LAST_SHARE = "LAST_SHARE";
    const string SHARE_COUNT = "SHARE_COUNT";
    public static int SharedCount
    {
        get { return PlayerPrefs.GetInt(SHARE_COUNT, 0); }

        set { PlayerPrefs.SetInt(SHARE_COUNT, value); PlayerPrefs.Save(); }
    }

    public static DateTime LastShare
    {
        get
        {
            string str = PlayerPrefs.GetString(LAST_SHARE, DateTime.Now.ToFileTime() + "");
            return DateTime.FromFileTime(long.Parse(str));
        }

        set { PlayerPrefs.SetString(LAST_SHARE, value.ToFileTime() + ""); PlayerPrefs.Save(); }
    }

    //===========================
    const string LAST_DAILY_BONUS = "LAST_DAILY_BONUS";
    public static DateTime lastBonus
    {
        get
        {
            // A never-set bonus time defaults to one day before now, so it reads as a bonus last
            // taken yesterday.
            string str = PlayerPrefs.GetString(LAST_DAILY_BONUS, DateTime.Now.AddDays(-1).ToFileTime() + "");
            return DateTime.FromFileTime(long.Parse(str));
        }

        set { PlayerPrefs.SetString(LAST_DAILY_BONUS, value.ToFileTime() + ""); PlayerPrefs.Save(); }
    }
    //===========
    public static void AchievementCount(string id, int num)
    {
        PlayerPrefs.SetInt(id, num);
        PlayerPrefs.Save();
    }

    public static void AchievementCountPlus(string id, int num)
    {
        // Reads the current count through the getter overload and writes back the sum; a missing
        // key counts as 0, so the first call stores num.
        PlayerPrefs.SetInt(id, AchievementCount(id) + num);
        PlayerPrefs.Save();
    }

    public static int AchievementCount(string id)
    {
        return PlayerPrefs.GetInt(id, 0);
    }


    public static void AchievementProgess(string id, int num)
    {
        // Progress lives under the id plus the suffix _PROGRESS, separate from the count stored
        // under the bare id.
        PlayerPrefs.SetInt(id + "_PROGRESS", num);
        PlayerPrefs.Save();
    }

    public static int AchievementProgess(string id)
    {
        return PlayerPrefs.GetInt(id + "_PROGRESS", 0);
    }


    public static void SetMusic(bool isOn)
    {
        PlayerPrefs.SetInt(DataManager.MUSIC_KEY, isOn ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static bool GetMusic()
    {
        // Music defaults to on (1) until SetMusic stores a value.
        return (PlayerPrefs.GetInt(DataManager.MUSIC_KEY, 1) == 1) ? true : false;
    }



    public static void SetCachedAds(string json)
    {
        PlayerPrefs.SetString(CACHED_ADS, json);
        PlayerPrefs.Save();
    }

    public static List<AppInfo> GetCachedAds()
    {
        if (!PlayerPrefs.HasKey(CACHED_ADS))
        {
            return new List<AppInfo>();
        }
        // Expects an object whose _embedded.apps is an array; each element's zorder and gold are
        // read as strings and passed to int.Parse, which throws if either is missing or not
        // numeric.
        var json = SimpleJSON.JSON.Parse(PlayerPrefs.GetString(CACHED_ADS));

        JSONArray apps = json["_embedded"]["apps"].AsArray;
        List<AppInfo> listAppInfo = new List<AppInfo>();

        for (int i = 0; i < apps.Count; i++)
        {
            listAppInfo.Add(new AppInfo()
            {
                Id = (string)apps[i]["id"],
                AppId = (string)apps[i]["appId"],
                PackageName = (string)apps[i]["packageName"],
                Description = (string)apps[i]["description"],
                IconURL = (string)apps[i]["icon"],
                Name = (string)apps[i]["name"],
                URL = (string)apps[i]["url"],
                Display_App = (string)apps[i]["displayApp"],
                zOrder=int.Parse((string)apps[i]["zorder"]),
				Gold= int.Parse((string)apps[i]["gold"])
               
            });
        }
        return listAppInfo;
    }

    public static AppInstallSate GetAppState(string PackageName)
    {
        // State is kept per package under DOWNLOAD_ plus the package name; an unknown package
        // reads as 0 cast to AppInstallSate.
        return (AppInstallSate)PlayerPrefs.GetInt("DOWNLOAD_" + PackageName, 0);
    }

    public static void SetAppState(string PackageName, AppInstallSate state)
    {
        PlayerPrefs.SetInt("DOWNLOAD_" + PackageName, (int)state);
        PlayerPrefs.Save();
    }

    const string CACHED_ADS = "CACHED_ADS";

    public static void setKey(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
        PlayerPrefs.Save();

    }

    public static bool isKey(string key)
    {
        return (PlayerPrefs.GetInt(key, 0) == 1) ? true : false;
    }

    const string OFF_MUSIC = "OFF_MUSIC";

    


    public static bool ISRemoveAds()
    {
        // The remove-ads flag is stored under the key CURRENT_VERSION, with 1 meaning ads are
        // removed.
        if(PlayerPrefs.GetInt("CURRENT_VERSION",0) == 1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    public static void SetRemoveAds(bool value)
    {
        PlayerPrefs.SetInt("CURRENT_VERSION", value==true?1:0);
    }
    const string HIGH_SCORE = "ENDLESS_HIGH_SCORE";
    internal static int GetHightScore()
    {
        return PlayerPrefs.GetInt(HIGH_SCORE,0);
    }

    const string CURRENT_BALL = "CURRENT_BALL";
 
    public static string GetCurrentBall()
    {
        return PlayerPrefs.GetString(CURRENT_BALL, "ball8");
    }
    public static bool NewBallContain(string value)
    {
        // Splitting on '-' means a stored "ball3-ball5" matches ball3 or ball5 exactly, not
        // partial names.
        var balls = GetNewBall().Split('-');
        for (int i = 0; i < balls.Length; i++)
        {
            if(balls[i].Equals(value))
            {
                return true;
            }
        }
        return false;
    }
    public static void SetCurrentBall(string value)
    {
        PlayerPrefs.SetString(CURRENT_BALL, value);

        PlayerPrefs.Save();
    }
    public static bool ContainBall(string value)
    {
        var balls = GetMyBall().Split('-');
        for (int i = 0; i < balls.Length; i++)
        {
            if (balls[i].Equals(value))
            {
                return true;
            }
        }
        return false;
    }
    
    public static void SetHightScore(int value)
    {
        // Passes the score and a fixed id string to Context.PostHighScore before saving it
        // locally; no comparison with the stored score is made here.
        Context.PostHighScore(value, "CgkIxZG_4awfEAIQCA");

        PlayerPrefs.SetInt(HIGH_SCORE, value);

        PlayerPrefs.Save();
    }

    const string MY_BALL = "MY_BALL";
    public static string GetMyBall()
    {
        return (PlayerPrefs.GetString(MY_BALL, "ball8"));
    }

    const string COIN = "COIN";

    

    internal static int GetCoin()
    {
        // A player with no stored coins starts with 10.
        return PlayerPrefs.GetInt(COIN, 10);
    }

    public static void SetCoin(int value)
    {
        PlayerPrefs.SetInt(COIN, value);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Adds one coin and returns the new total, computed from the value read before writing.
    /// </summary>
    public static int PlusCoin()
    {
        var coin = GetCoin();
        PlayerPrefs.SetInt(COIN, coin + 1);
        PlayerPrefs.Save();
        return coin + 1;
    }
    public static int PlusCoin(int number)
    {
        var coin = GetCoin();
        PlayerPrefs.SetInt(COIN, coin + number);
        PlayerPrefs.Save();
        return coin + number;
    }
    public static bool Music()
    {
        return PlayerPrefs.GetInt(MUSIC_KEY, 1) == 1 ? true : false;
    }

    public static void MinusCoin(int coin)
    {
        // No lower bound is applied, so subtracting more than the balance stores a negative
        // number.
        PlayerPrefs.SetInt(COIN, GetCoin() - coin);
        PlayerPrefs.Save();
    }


    public static void AddNewBall(string value)
    {
        // Returns early if the name is already present, so this method never adds a duplicate.
        var balls = GetNewBall().Split('-');

        for (int i = 0; i < balls.Length; i++)
        {
            if (balls[i].Equals(value))
            {
                return;
            }
        }

        var s = GetNewBall() + "-" + value;

        // On an empty list the joined string would start with '-', so the value alone is stored:
        // adding ball3 to "" gives "ball3", then adding ball5 gives "ball3-ball5".
        if (string.IsNullOrEmpty(GetNewBall()))
            s = value;

        PlayerPrefs.SetString("NEW_BALL", s);

        PlayerPrefs.Save();

    }

    public static void RemoveNewBall(string value)
    {
        var balls = GetNewBall().Split('-');

        // Clears the list first, then re-adds every other element through AddNewBall, which keeps
        // their order and drops duplicates; removing ball3 from "ball3-ball5" leaves "ball5".
        SetNewBall(string.Empty);

        for (int i = 0; i < balls.Length; i++)
        {
            if (!balls[i].Equals(value))
            {
                AddNewBall(balls[i]);
            }
        }
      
    }

    public static string GetNewBall()
    {
        return PlayerPrefs.GetString("NEW_BALL", string.Empty);
    }
    public static void SetNewBall(string value)
    {
        PlayerPrefs.SetString("NEW_BALL", value);
        PlayerPrefs.Save();
    }
}
