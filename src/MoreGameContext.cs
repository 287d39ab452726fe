using System.Collections;
using UnityEngine;

public static class MoreGameContext
{
    /// <summary>
    /// Fetches the more-games list and caches it for DataManager.GetCachedAds.
    /// </summary>
    public static IEnumerator LoadJSON()
    {
        WWW www = new WWW(Config.MORE_GAME_URI);
        yield return www;

        if (www.error == null)
        {
            DataManager.SetCachedAds(www.text);
        }
        else
        {
            Debug.Log("More games error: " + www.error);
        }
    }
}
