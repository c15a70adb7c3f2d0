// Stand-in for the Unity engine, not the engine itself: GUI and Gizmos record what they draw, and
// input, time, screen, OS and level requests are what the host sets or reads.
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    /// <summary>One item drawn: a label, button or texture in a rect under the GUI rotation then in
    /// force, or a gizmo line (from, to) or wire sphere (from, radius).</summary>
    public class Drawn
    {
        public string kind, text;

        public Texture texture;

        public Rect rect;

        public float angle, radius;

        public Vector2 pivot;

        public Vector3 from, to;

        public Color color;
    }

    public static class GUI
    {
        public static readonly List<Drawn> drawn = new List<Drawn>();

        /// <summary>Set by the host: where the player clicked this frame, in GUI coordinates.</summary>
        public static Vector2? click;

        internal static float angle;

        internal static Vector2 pivot;

        /// <summary>The host calls this as each OnGUI pass begins: the last one's rotation ends.</summary>
        public static void Begin() => angle = 0;

        public static void Label(Rect position, string text, GUIStyle style) => Draw("Label", position, text, null);

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Draw("Button", position, text, null);
            return click is Vector2 at && position.Contains(at);
        }

        public static void DrawTexture(Rect position, Texture image) => Draw("Texture", position, null, image);

        static void Draw(string kind, Rect rect, string text, Texture texture) =>
            drawn.Add(new Drawn { kind = kind, rect = rect, text = text, texture = texture, angle = angle, pivot = pivot });
    }

    public static class GUIUtility
    {
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
            GUI.angle += angle;
            GUI.pivot = pivotPoint;
        }
    }

    public class GUIStyle
    {
        public int fontSize;
    }

    public static class Gizmos
    {
        public static readonly List<Drawn> drawn = new List<Drawn>();

        public static Color color;

        public static void DrawLine(Vector3 from, Vector3 to) => drawn.Add(new Drawn { kind = "Line", from = from, to = to, color = color });

        public static void DrawWireSphere(Vector3 center, float radius) =>
            drawn.Add(new Drawn { kind = "WireSphere", from = center, radius = radius, color = color });
    }

    public static class Application
    {
        /// <summary>For the host: the level asked for, and whether the game asked to quit.</summary>
        public static string levelToLoad;

        public static bool quit;

        public static void LoadLevel(string name) => levelToLoad = name;

        public static void Quit() => quit = true;
    }

    public static class Time
    {
        public static float deltaTime, time;
    }

    public static class Screen
    {
        public static int width = 800, height = 480;
    }

    public static class Input
    {
        /// <summary>Set by the host: the keys held and the touches on the screen.</summary>
        public static readonly HashSet<string> keys = new HashSet<string>();

        public static readonly List<Touch> touches = new List<Touch>();

        public static bool GetKey(string name) => keys.Contains(name);

        public static int touchCount => touches.Count;

        public static Touch GetTouch(int index) => touches[index];
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class SystemInfo
    {
        public static string operatingSystem = RuntimeInformation.OSDescription;
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}
