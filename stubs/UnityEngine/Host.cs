// Stand-in for the Unity engine's device, frame, GUI, asset and settings services (UnityEngine.Input,
// Screen, Time, GUI, GUITexture, GUIText, Resources, PlayerPrefs, Debug) and its attributes. It is
// plain: the host (Unity, here the example or a test) sets the mouse, the screen size and the frame
// times, types text, and puts blank placeholder assets in the asset table.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public enum KeyCode
    {
        Backslash, Return, Space, LeftBracket, RightBracket,
        Alpha1, Alpha2, Alpha3, Alpha4, Alpha5,
        A, D, E, F, G, Q, R, S, T, W,
        LeftShift, LeftAlt, Mouse0, Mouse1
    }

    /// <summary>The mouse as the host sets it for the frame (position in pixels, origin bottom left).</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseDown, mouseUp;
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
    }

    /// <summary>Frame times as the host sets them; inside FixedUpdate deltaTime is the fixed step.</summary>
    public static class Time
    {
        public static float deltaTime = 0.02f, fixedDeltaTime = 0.02f, time;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key) { int v; return ints.TryGetValue(key, out v) ? v : 0; }
        public static void SetInt(string key, int value) { ints[key] = value; }
    }

    /// <summary>Loads from the asset table that the host fills.</summary>
    public static class Resources
    {
        public static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path, Type type)
        {
            Object o;
            return assets.TryGetValue(path, out o) && type.IsInstanceOfType(o) ? o : null;
        }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static void UnloadAsset(Object asset) { }
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }

    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Rect pixelInset;
    }

    public class GUIText : Behaviour
    {
        public string text = string.Empty;
        public Color color;
    }

    public class GUIStyle
    {
        public int fontSize;
    }

    public class GUISkin : Object
    {
        public GUIStyle textField = new GUIStyle();
    }

    /// <summary>Immediate-mode fields: a click inside a field's rect focuses it, and the focused field
    /// takes what the host typed. The fields drawn since the host last cleared `drawn` are listed.</summary>
    public static class GUI
    {
        public static GUISkin skin;
        public static string typed = string.Empty;
        public static readonly List<KeyValuePair<Rect, string>> drawn = new List<KeyValuePair<Rect, string>>();
        static Rect focused;

        public static string TextField(Rect position, string text, int maxLength)
        {
            Vector2 mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            if (Input.GetMouseButtonDown(0) && position.Contains(mouse))
                focused = position;
            else if (Input.GetMouseButtonDown(0) && focused.Equals(position))
                focused = new Rect();
            if (focused.Equals(position) && typed.Length > 0)
            {
                text += typed;
                typed = string.Empty;
            }
            if (text.Length > maxLength)
                text = text.Substring(0, maxLength);
            drawn.Add(new KeyValuePair<Rect, string>(position, text));
            return text;
        }
    }
}
