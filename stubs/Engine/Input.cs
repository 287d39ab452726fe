// Stand-in for Unity's input (UnityEngine: KeyCode, Input; UnityEngine.EventSystems: EventSystem), fed by the host
// through Engine.SetKey / SetMouse: "down" in the first frame held, "up" in the first frame after release.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27, UpArrow = 273, DownArrow, RightArrow, LeftArrow
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        internal static bool mouseHeld;
        static bool mouseNow, mouseBefore;

        internal static void Set(KeyCode key, bool down)
        {
            if (down)
            {
                held.Add(key);
            }
            else
            {
                held.Remove(key);
            }
        }

        // At the start of each frame.
        internal static void Next()
        {
            before.Clear();
            before.UnionWith(now);
            now.Clear();
            now.UnionWith(held);
            mouseBefore = mouseNow;
            mouseNow = mouseHeld;
        }

        internal static void Clear()
        {
            held.Clear();
            now.Clear();
            before.Clear();
            mouseHeld = mouseNow = mouseBefore = false;
        }

        public static bool GetKey(KeyCode key) => now.Contains(key);
        public static bool GetKeyDown(KeyCode key) => now.Contains(key) && !before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !now.Contains(key) && before.Contains(key);
        public static bool GetMouseButton(int button) => button == 0 && mouseNow;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseNow && !mouseBefore;
        public static bool GetMouseButtonUp(int button) => button == 0 && !mouseNow && mouseBefore;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        // What the host says (Engine.PointerOverUI).
        public bool IsPointerOverGameObject() => Engine.PointerOverUI;
    }
}
