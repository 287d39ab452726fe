// Stand-in for Unity's data access (UnityEngine): PlayerPrefs (kept in memory, saved as JSON to the file the host
// names), Resources.Load (files under Resources/ next to the binaries), TextAsset, and WWW (a real HTTP GET).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> data = new Dictionary<string, object>();
        static string file;

        // The host's: reads the file (missing = empty) and remembers it for Save.
        public static void Load(string path)
        {
            file = path;
            data.Clear();
            if (File.Exists(path))
            {
                foreach (var p in JsonDocument.Parse(File.ReadAllText(path)).RootElement.EnumerateObject())
                {
                    data[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : (object)p.Value.GetString();
                }
            }
        }

        public static void Save()
        {
            if (file != null)
            {
                File.WriteAllText(file, JsonSerializer.Serialize(data, new JsonSerializerOptions { WriteIndented = true }));
            }
        }

        public static void DeleteAll() => data.Clear();
        public static bool HasKey(string key) => data.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => data[key] = value;
        public static void SetString(string key, string value) => data[key] = value;
    }

    public class TextAsset : Object
    {
        public string text { get; }

        public TextAsset(string text = "")
        {
            this.text = text;
        }

        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".tmx", ".json", ".xml", ".csv", "" };

        // path is under Resources/, without extension: a TextAsset from a text file, a Sprite or Texture2D from
        // a PNG (its size read from the header); null when there is none.
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path), name = Path.GetFileName(path);
            Object found = null;
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)))
            {
                string ext = Array.Find(textExtensions, e => File.Exists(file + e));
                found = ext == null ? null : new TextAsset(File.ReadAllText(file + ext));
            }
            else if ((typeof(T) == typeof(Sprite) || typeof(T) == typeof(Texture2D)) && File.Exists(file + ".png"))
            {
                var head = new byte[24];
                using (var f = File.OpenRead(file + ".png"))
                {
                    f.ReadExactly(head);
                }
                int w = head[16] << 24 | head[17] << 16 | head[18] << 8 | head[19];
                int h = head[20] << 24 | head[21] << 16 | head[22] << 8 | head[23];
                var texture = new Texture2D(w, h) { name = name };
                found = typeof(T) == typeof(Texture2D) ? texture : Sprite.Create(texture, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
            }
            if (found != null)
            {
                found.name = name;
            }
            return found as T;
        }
    }

    // A GET started at once in the background (through the machine's proxy settings); a coroutine yielding it
    // resumes when isDone. error is null on success, the message otherwise (also for a non-2xx status).
    public class WWW
    {
        volatile bool done;

        public string text { get; private set; } = "";
        public string error { get; private set; }
        public bool isDone => done;

        public WWW(string url)
        {
            Task.Run(() => Fetch(url));
        }

        async Task Fetch(string url)
        {
            try
            {
                using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                using var answer = await http.GetAsync(url);
                text = await answer.Content.ReadAsStringAsync();
                if (!answer.IsSuccessStatusCode)
                {
                    error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            done = true;
        }
    }
}
