// Stand-in for Unity's small services (UnityEngine): Debug (printed), Application, Screen, ColorUtility, the
// inspector attributes, and Social: a stand-in of the leaderboard service that signs in at once, keeps the
// reported scores in memory (Social.Reported) and prints them.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Engine.Print(Text(message));
        public static void LogError(object message) => Engine.Print("ERROR: " + Text(message));
        static string Text(object message) => message == null ? "Null" : message.ToString();
    }

    public static class Application
    {
        /// <summary>
        /// Unity closes the running player here; this stub only prints and sets
        /// Engine.QuitRequested, leaving any stop to the host.
        /// </summary>
        public static void Quit()
        {
            Engine.Print("quit");
            Engine.QuitRequested = true;
        }

        /// <summary>
        /// Only prints the address; unlike Unity, nothing is opened.
        /// </summary>
        public static void OpenURL(string url) => Engine.Print("open url: " + url);
    }

    public static class Screen
    {
        /// <summary>
        /// Unity's Screen.width and height are read-only and report the real window; here they
        /// start as fixed 1280 by 720 values that code can also set.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public static class Social
    {
        public static readonly List<(long value, string board)> Reported = new List<(long, string)>();
        public static LocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Reported.Add((score, board));
            Engine.Print("score reported: " + score + " to " + board);
            callback?.Invoke(true);
        }

        public static void ShowLeaderboardUI() => Engine.Print("leaderboard shown");
    }

    public class LocalUser
    {
        public void Authenticate(Action<bool> callback)
        {
            Engine.Print("leaderboard sign-in");
            callback?.Invoke(true);
        }
    }

    public static class ColorUtility
    {
        static readonly Dictionary<string, string> names = new Dictionary<string, string>
        {
            ["red"] = "#FF0000", ["green"] = "#008000", ["blue"] = "#0000FF", ["white"] = "#FFFFFF", ["black"] = "#000000",
            ["yellow"] = "#FFFF00", ["cyan"] = "#00FFFF", ["magenta"] = "#FF00FF", ["gray"] = "#808080", ["grey"] = "#808080"
        };

        // #RGB, #RGBA, #RRGGBB, #RRGGBBAA or a basic colour name.
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default(Color);
            string s = htmlString ?? "";
            if (names.TryGetValue(s.ToLowerInvariant(), out var named))
            {
                s = named;
            }
            if (s.Length < 4 || s[0] != '#')
            {
                return false;
            }
            string hex = s.Substring(1);
            if (hex.Length <= 4)
            {
                hex = string.Concat(Array.ConvertAll(hex.ToCharArray(), c => new string(c, 2)));
            }
            hex += hex.Length == 6 ? "FF" : "";
            if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.AllowHexSpecifier, null, out uint v))
            {
                return false;
            }
            color = new Color((v >> 24) / 255f, (v >> 16 & 255) / 255f, (v >> 8 & 255) / 255f, (v & 255) / 255f);
            return true;
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public class SerializeField : Attribute
    {
    }
}
