/*
 * Static helpers that load scenes and use the platform leaderboard through Unity's Social API; the
 * sign-in and score-report callbacks ignore whether they succeeded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Context
{
    public static bool isEnableOnline;
    public static bool isFacebook;

    /// <summary>
    /// Signs in to the leaderboard service.
    /// </summary>
    public static void Init()
    {
        Social.localUser.Authenticate(success => { });
    }

    public static void LoadLevelAsyn(string scene, bool showLoading)
    {
        SceneManager.LoadSceneAsync(scene);
    }

    public static void ShowLeaderBoard()
    {
        Social.ShowLeaderboardUI();
    }

    public static void PostHighScore(int score, string board)
    {
        // board is the leaderboard id that the score is reported to.
        Social.ReportScore(score, board, success => { });
    }
}
