/*
 * Drives the emulated engine from typed text commands. Start must run first: it clears the engine,
 * names the layers that the scene builders look up, sets a 1280×720 screen, loads saved prefs,
 * registers the four scenes by name and loads `Loading`. Each later Exec call parses one line and
 * acts on a button, toggle, key, the mouse or the open dialog. It then advances one more frame, so
 * the next command sees the result. Objects are found in Engine.Objects by GameObject name: Find
 * only looks at active objects, while `show` also reaches inactive ones.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace BouncePlayer
{
    /// <summary>
    /// Plays Unity's part: project settings, the scene builders, and the typed commands of the Player.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Printed for any first word not matched below.
        /// </summary>
        const string Usage = "commands: frames N | key NAME [N] | tap [N] | click NAME | toggle NAME | answer LABEL | pause | resume | show NAME | screen | quit";

        public static void Start(string prefsFile)
        {
            Engine.Reset();
            // Thirty-two slots, one per layer index, and unset slots stay null. These indices are
            // what NameToLayer and GetMask return to the scene builders: for example Ground is 8,
            // so its mask is 1 << 8 = 256.
            Engine.LayerNames = new string[32];
            Engine.LayerNames[4] = "Water";
            Engine.LayerNames[8] = "Ground";
            Engine.LayerNames[9] = "SmallPlayer";
            Engine.LayerNames[10] = "BigPlayer";
            Engine.LayerNames[11] = "SmallRing";
            Engine.LayerNames[12] = "Obstacle";
            Screen.width = 1280;
            Screen.height = 720;
            PlayerPrefs.Load(prefsFile);
            // Scenes are known only by these names, so registration has to come before the
            // LoadScene call below and before any scene load made by game scripts.
            Engine.RegisterScene("Loading", Scenes.BuildLoading);
            Engine.RegisterScene("Home", Scenes.BuildHome);
            Engine.RegisterScene("main", Scenes.BuildMain);
            Engine.RegisterScene("Play", Scenes.BuildPlay);
            Engine.LoadScene("Loading");
            // One frame lets the Loading scene run before the first command is read.
            Engine.Frame();
        }

        /// <summary>Runs one command; false after quit.</summary>
        public static bool Exec(string line)
        {
            // Dropping empty entries makes runs of spaces harmless, so `key  Space   3` splits
            // into three words.
            var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0)
            {
                // A blank line changes nothing and advances no frame.
                return !Engine.QuitRequested;
            }
            // Everything after the first word, rejoined with single spaces, so a multi-word dialog
            // label such as `answer Not now` keeps its space.
            string arg = string.Join(" ", w.Skip(1));
            // The count defaults to 1, but a count that fails to parse becomes 0 through TryParse.
            // `frames x` then runs only the closing frame, and `tap x` releases the mouse before
            // any frame sees the press.
            int n = 1;
            if (w.Length > 1 && (w[0] == "frames" || w[0] == "tap"))
            {
                int.TryParse(w[1], out n);
            }
            else if (w.Length > 2 && w[0] == "key")
            {
                int.TryParse(w[2], out n);
            }
            switch (w[0])
            {
                case "quit":
                    return false;
                case "frames":
                    // One less, because Exec ends with its own Frame: `frames 5` runs 4 frames
                    // here and 1 below, 5 in all.
                    Frames(n - 1);
                    break;
                case "key":
                    KeyCode key;
                    if (!Enum.TryParse(w.Length > 1 ? w[1] : "", out key))
                    {
                        Console.WriteLine("no key " + arg);
                        break;
                    }
                    // The key is down for n frames and released before the closing frame, so `key
                    // Space 3` gives three frames with it held and then one with it up.
                    Engine.SetKey(key, true);
                    Frames(n);
                    Engine.SetKey(key, false);
                    break;
                case "tap":
                    Engine.SetMouse(true);
                    Frames(n);
                    Engine.SetMouse(false);
                    break;
                case "click":
                    var b = Find<Button>(arg);
                    // A missing button was already reported by Find; a found but non-interactable
                    // one is reported here and not invoked.
                    if (b != null && b.interactable)
                    {
                        b.onClick.Invoke();
                    }
                    else if (b != null)
                    {
                        Console.WriteLine(arg + " is disabled");
                    }
                    break;
                case "toggle":
                    var t = Find<Toggle>(arg);
                    if (t != null)
                    {
                        t.isOn = !t.isOn;
                    }
                    break;
                case "answer":
                    if (MobileNativeDialog.Current == null)
                    {
                        Console.WriteLine("no dialog");
                        break;
                    }
                    if (!MobileNativeDialog.Current.Press(arg))
                    {
                        Console.WriteLine("no button " + arg);
                    }
                    break;
                case "pause":
                case "resume":
                    Engine.Pause(w[0] == "pause");
                    break;
                case "show":
                    // Unlike Find, this takes the first object of that name whether or not it is
                    // active.
                    var go = Engine.Objects.FirstOrDefault(o => o.name == arg);
                    Console.WriteLine(go == null ? "no " + arg : Describe(go));
                    break;
                case "screen":
                    foreach (var o in Engine.Objects.Where(o => o.activeInHierarchy && o.GetComponent<Text>() != null))
                    {
                        Console.WriteLine(o.name + ": " + o.GetComponent<Text>().text);
                    }
                    break;
                default:
                    Console.WriteLine(Usage);
                    break;
            }
            // Every command except quit and a blank line ends with this frame, including unknown
            // commands and ones that printed an error.
            Engine.Frame();
            return !Engine.QuitRequested;
        }

        static void Frames(int n)
        {
            // Stops early once a quit is requested; n of 0 or less runs no frame.
            for (int i = 0; i < n && !Engine.QuitRequested; i++)
            {
                Engine.Frame();
            }
        }

        /// <summary>The component T of the active GameObject of that name; prints when there is none.</summary>
        static T Find<T>(string name) where T : Component
        {
            // With duplicate names, the first active object in Engine.Objects order that carries a
            // T wins.
            var c = Engine.Objects.Where(o => o.name == name && o.activeInHierarchy)
                .Select(o => o.GetComponent<T>()).FirstOrDefault(x => x != null);
            if (c == null)
            {
                Console.WriteLine("no active " + typeof(T).Name + " " + name);
            }
            return c;
        }

        static string Describe(GameObject go)
        {
            string s = go.name + ": " + (go.activeInHierarchy ? "active" : "inactive");
            var text = go.GetComponent<Text>();
            var toggle = go.GetComponent<Toggle>();
            var image = go.GetComponent<Image>();
            var button = go.GetComponent<Button>();
            if (text != null)
            {
                s += ", text \"" + text.text + "\"";
            }
            if (toggle != null)
            {
                s += toggle.isOn ? ", on" : ", off";
            }
            if (image != null)
            {
                var c = image.color;
                // Only red, green and blue are printed; alpha is left out.
                s += ", fill " + image.fillAmount + ", color " + c.r + " " + c.g + " " + c.b;
            }
            if (button != null)
            {
                s += button.interactable ? ", interactable" : ", disabled";
            }
            return s;
        }
    }
}
