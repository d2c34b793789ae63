// Stand-in for the Unity engine (not the real thing): immediate-mode GUI. Nothing is rendered;
// each Label, Button and DrawTexture is recorded with its screen rect and alpha for the engine's
// part to print.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum EventType { Repaint, Layout }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public string name = string.Empty;
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();

        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            name = other.name;
            alignment = other.alignment;
            fontSize = other.fontSize;
            normal = new GUIStyleState { textColor = other.normal.textColor };
        }
    }

    public class GUISkin : Object
    {
        public GUIStyle label = new GUIStyle { name = "label" };
        public GUIStyle[] customStyles = new GUIStyle[0];

        public GUIStyle GetStyle(string styleName)
        {
            if (styleName == "label") return label;
            foreach (GUIStyle s in customStyles)
                if (s.name == styleName) return s;
            Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
            return new GUIStyle();
        }
    }

    public class Event
    {
        public static Event current { get { return new Event(); } }
        public EventType type { get { return GUI.eventType; } }
        /// <summary>GUI coordinates: y grows downwards.</summary>
        public Vector2 mousePosition { get { return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y); } }
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        static readonly Stack<Vector2> groups = new Stack<Vector2>();
        internal static EventType eventType = EventType.Repaint;

        internal static void BeginFrame(EventType pass)
        {
            eventType = pass;
            color = Color.white;
            matrix = Matrix4x4.identity;
            groups.Clear();
        }

        static Rect ToScreen(Rect r)
        {
            foreach (Vector2 g in groups) { r.x += g.x; r.y += g.y; }
            Vector3 p = matrix.MultiplyPoint(new Vector3(r.x, r.y, 0));
            Vector3 s = matrix.MultiplyVector(new Vector3(r.width, r.height, 0));
            return new Rect(p.x, p.y, s.x, s.y);
        }

        public static void BeginGroup(Rect position) { groups.Push(new Vector2(position.x, position.y)); }
        public static void EndGroup() { if (groups.Count > 0) groups.Pop(); }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Engine.Draw(text, null, ToScreen(position), color.a * style.normal.textColor.a);
        }

        /// <summary>True on the frame the left mouse button is released over it.</summary>
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Rect screen = ToScreen(position);
            Engine.Draw(text, null, screen, color.a * style.normal.textColor.a);
            // Engine.Frame runs OnGUI for both the Layout and the Repaint pass against the same
            // input, so a release over the button returns true twice in that frame; in Unity the
            // release arrives as a single mouse-up event and the button returns true once.
            return Input.GetMouseButtonUp(0) && screen.Contains(Event.current.mousePosition);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            Engine.Draw(null, image, ToScreen(position), color.a);
        }
    }
}
