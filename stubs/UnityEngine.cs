// Stand-in for the Unity engine: the immediate-mode GUI prints each control as a line (the panel a
// player sees) and takes the player's input for the next frame from click and typed; Random and
// Mathf as the engine's int forms.
using System;

namespace UnityEngine
{
    public class GUILayoutOption
    {
    }

    public static class GUI
    {
        /// <summary>Set by a control whose value the player changed this frame.</summary>
        public static bool changed;
    }

    public static class GUILayout
    {
        /// <summary>The label of the toggle or button the player clicks in the next frame.</summary>
        public static string click;

        /// <summary>The text the player types into the text field in the next frame.</summary>
        public static string typed;

        public static void BeginHorizontal(params GUILayoutOption[] options) { }

        public static void EndHorizontal() { }

        public static void BeginVertical(params GUILayoutOption[] options) { }

        public static void EndVertical() { }

        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }

        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }

        public static void Label(string text, params GUILayoutOption[] options)
        {
            Console.WriteLine(text);
        }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            if (text == click)
            {
                value = !value;
                GUI.changed = true;
            }
            Console.WriteLine((value ? "[x] " : "[ ] ") + text);
            return value;
        }

        public static string TextField(string text, int maxLength, params GUILayoutOption[] options)
        {
            if (typed != null && typed != text)
            {
                text = typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
                GUI.changed = true;
            }
            Console.WriteLine("[" + text + "]");
            return text;
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            Console.WriteLine("(" + text + ")");
            return text == click;
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>min &lt;= n &lt; max, and min when max &lt;= min.</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }

        public static int RandomRange(int min, int max)
        {
            return Range(min, max);
        }
    }

    public static class Mathf
    {
        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }
    }
}
