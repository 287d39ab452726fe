using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BouncePlayer
{
    /// <summary>
    /// Small helpers for the scene builders: they make the objects a Unity scene or prefab would hold.
    /// </summary>
    public static class Build
    {
        /// <summary>A scene object, under parent when given.</summary>
        public static GameObject Obj(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent);
            }
            return go;
        }

        /// <summary>A component on go, returned for setting its fields.</summary>
        public static T Add<T>(GameObject go) where T : Component
        {
            return go.AddComponent<T>();
        }

        /// <summary>Sets a field by name, for the private [SerializeField] ones.</summary>
        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        public static Text Text(string name, Transform parent, string text = "")
        {
            var t = Obj(name, parent).AddComponent<Text>();
            t.text = text;
            return t;
        }

        public static Image Image(string name, Transform parent)
        {
            return Obj(name, parent).AddComponent<Image>();
        }

        /// <summary>A button wired to the method it calls, as the scene's inspector would do.</summary>
        public static Button Button(string name, Transform parent, UnityAction onClick = null)
        {
            var go = Obj(name, parent);
            go.AddComponent<Image>();
            var b = go.AddComponent<Button>();
            if (onClick != null)
            {
                b.onClick.AddListener(onClick);
            }
            return b;
        }

        /// <summary>The main camera of a scene.</summary>
        public static Camera Camera(Vector3 position)
        {
            var go = Obj("Main Camera");
            go.tag = "MainCamera";
            go.transform.position = position;
            var cam = go.AddComponent<Camera>();
            cam.orthographicSize = 5;
            return cam;
        }

        public static Sprite Sprite(string path)
        {
            return Resources.Load<Sprite>(path);
        }

        public static AudioClip Clip(string name)
        {
            return new AudioClip(name);
        }
    }
}
