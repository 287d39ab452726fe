using System;
using UnityEngine;

namespace BouncePlayer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int i = Array.IndexOf(args, "--prefs");
            Host.Start(i >= 0 && i + 1 < args.Length ? args[i + 1] : "playerprefs.txt");
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && Host.Exec(line))
            {
            }
            // As Unity at quit: the objects are destroyed (OnDestroy) and PlayerPrefs written.
            Engine.Reset();
            PlayerPrefs.Save();
        }
    }
}
