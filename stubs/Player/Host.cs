// Part of the Unity-player stand-in (stubs/Player): the player itself. It registers the scenes,
// loads "Loading", runs frames of 1/30 s and carries out the typed commands of DESIGN.md:
// wait, click, type, check, slide (a scroll bar or slider dragged), key escape, show, quit.
// Objects are named by their path from the scene root (MenuManager/LoginPage/AccountInput) or by
// any unique tail of it; among siblings of one name the second and later are name#2, name#3, ...
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Player
{
    public static class Host
    {
        public const float FrameTime = 1f / 30f;

        /// <summary>A fresh engine with both scenes registered and "Loading" loaded.</summary>
        public static void Boot()
        {
            Engine.Reset();
            Engine.RegisterScene("Loading", Scenes.BuildLoading);
            Engine.RegisterScene("Game", Scenes.BuildGame);
            Engine.LoadScene("Loading");
        }

        /// <summary>Runs that much game time; false when the player quit meanwhile.</summary>
        public static bool Wait(float seconds)
        {
            // Game time advances by exactly 1/30 s per frame, with 1 ms of real sleep between
            // frames, so game time does not follow the wall clock; a Unity player measures how
            // long each frame really took instead.
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !Engine.QuitRequested; i++)
            {
                Engine.Step(FrameTime);
                Thread.Sleep(1);
            }
            return !Engine.QuitRequested;
        }

        /// <summary>One command line; false once the player has quit.</summary>
        public static bool Execute(string line, TextWriter output)
        {
            line = line.Trim();
            if (line.Length == 0)
                return !Engine.QuitRequested;
            output.WriteLine("> " + line);
            string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string command = words[0];
            try
            {
                switch (command)
                {
                    case "wait":
                        if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                            return Error(output, "usage: wait <seconds>");
                        return Wait(seconds);
                    case "click":
                        if (words.Length < 3)
                            return Error(output, "usage: click <object> <method>");
                        GameObject button = Find(words[1], output);
                        // The named method is sent straight to the found object. Nothing passes
                        // through NGUI's UICamera first: no raycast, no hover and no press. So an
                        // object is clicked here even without the collider that a real NGUI click
                        // needs.
                        if (button != null)
                            button.SendMessage(words[2].Trim(), button);
                        break;
                    case "type":
                        if (words.Length < 2)
                            return Error(output, "usage: type <object> <text>");
                        UIInput input = FindComponent<UIInput>(words[1], output);
                        if (input != null)
                            input.text = words.Length > 2 ? words[2] : string.Empty;
                        break;
                    case "check":
                        if (words.Length < 3 || (words[2] != "on" && words[2] != "off"))
                            return Error(output, "usage: check <object> on|off");
                        UICheckbox box = FindComponent<UICheckbox>(words[1], output);
                        if (box != null)
                            box.isChecked = words[2] == "on";
                        break;
                    case "slide":
                        if (words.Length < 3 || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
                            return Error(output, "usage: slide <object> <0..1>");
                        GameObject bar = Find(words[1], output);
                        if (bar != null && bar.GetComponent<UIScrollBar>() != null)
                            bar.GetComponent<UIScrollBar>().scrollValue = value;
                        else if (bar != null && bar.GetComponent<UISlider>() != null)
                            bar.GetComponent<UISlider>().sliderValue = value;
                        break;
                    case "key":
                        if (words.Length < 2 || words[1] != "escape")
                            return Error(output, "usage: key escape");
                        Engine.PressKey(KeyCode.Escape);
                        break;
                    case "show":
                        Show(words.Length > 1 ? line.Substring(line.IndexOf(' ') + 1).Trim() : string.Empty, output);
                        break;
                    case "quit":
                        return false;
                    default:
                        return Error(output, "unknown command: " + command);
                }
            }
            catch (Exception e)
            {
                // A failing handler is logged and the player goes on, as in Unity.
                output.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
            }
            return !Engine.QuitRequested;
        }

        static bool Error(TextWriter output, string message)
        {
            output.WriteLine("error: " + message);
            return !Engine.QuitRequested;
        }

        /// <summary>Prints path: text for every active UILabel (under prefix), then the current page.</summary>
        public static void Show(string prefix, TextWriter output)
        {
            foreach (KeyValuePair<string, GameObject> entry in Objects(true))
            {
                if (!entry.Key.StartsWith(prefix, StringComparison.Ordinal))
                    continue;
                UILabel label = entry.Value.GetComponent<UILabel>();
                if (label != null && label.enabled)
                    output.WriteLine(entry.Key + ": " + label.processedText.Replace("\n", "\\n"));
                DigitDisplay number = entry.Value.GetComponent<DigitDisplay>();
                if (number != null)
                    output.WriteLine(entry.Key + ": " + Digits(number.DigitSpriteNames, number.DigitSprites));
                Timer timer = entry.Value.GetComponent<Timer>();
                if (timer != null && timer.DisplayRoot.enabled)
                    output.WriteLine(entry.Key + ": " + Digits(timer.DigitSpriteNames, timer.UnitsDigit, timer.TensDigit));
            }
            output.WriteLine("page: " + CurrentPage());
        }

        /// <summary>The number digit sprites draw (lowest digit first): the shown ones, highest first.</summary>
        static string Digits(string[] names, params UISprite[] sprites)
        {
            string text = string.Empty;
            foreach (UISprite sprite in sprites)
                if (sprite != null && sprite.enabled && sprite.gameObject.active)
                    text = Array.IndexOf(names, sprite.spriteName) + text;
            return text;
        }

        /// <summary>The name of the menu page on screen, or "-" when none is (in the game).</summary>
        public static string CurrentPage()
        {
            MenuManager menu = MenuManager.Instance;
            if (menu == null)
                return "-";
            string name;
            try { name = menu.CurrentPage; }
            catch (NullReferenceException) { return "-"; }   // before MenuManager.Start
            MenuPage page = menu.FindeMenuPage(name);
            return page != null && page.gameObject.activeInHierarchy ? name : "-";
        }

        /// <summary>The active object with that path or unique path tail; null if none or several.</summary>
        public static GameObject Find(string path)
        {
            return Find(path, TextWriter.Null);
        }

        static GameObject Find(string path, TextWriter output)
        {
            path = path.Trim('/');
            Func<string, bool> matches = key => key == path || key.EndsWith("/" + path, StringComparison.Ordinal);
            List<string> found = new List<string>();
            GameObject result = null;
            foreach (KeyValuePair<string, GameObject> entry in Objects(true))
            {
                if (matches(entry.Key))
                {
                    found.Add(entry.Key);
                    result = entry.Value;
                }
            }
            if (found.Count == 1)
                return result;
            if (found.Count > 1)
                output.WriteLine("error: ambiguous object " + path + ": " + string.Join(", ", found));
            else
            {
                bool hidden = false;
                foreach (KeyValuePair<string, GameObject> entry in Objects(false))
                    hidden |= matches(entry.Key);
                output.WriteLine(hidden ? "error: object not active: " + path : "error: no object " + path);
            }
            return null;
        }

        static T FindComponent<T>(string path, TextWriter output) where T : Component
        {
            GameObject go = Find(path, output);
            if (go == null)
                return null;
            T c = go.GetComponent<T>();
            if (c == null)
                output.WriteLine("error: " + path + " has no " + typeof(T).Name);
            return c;
        }

        /// <summary>Every object with its path, in hierarchy order (only active ones if asked).</summary>
        static List<KeyValuePair<string, GameObject>> Objects(bool activeOnly)
        {
            List<KeyValuePair<string, GameObject>> list = new List<KeyValuePair<string, GameObject>>();
            Collect(new List<GameObject>(Engine.RootObjects), string.Empty, activeOnly, list);
            return list;
        }

        static void Collect(List<GameObject> objects, string prefix, bool activeOnly, List<KeyValuePair<string, GameObject>> list)
        {
            Dictionary<string, int> seen = new Dictionary<string, int>();
            foreach (GameObject go in objects)
            {
                if (go == null)
                    continue;
                seen.TryGetValue(go.name, out int n);
                seen[go.name] = ++n;
                if (activeOnly && !go.activeSelf)
                    continue;
                string path = prefix + go.name + (n > 1 ? "#" + n : string.Empty);
                list.Add(new KeyValuePair<string, GameObject>(path, go));
                List<GameObject> children = new List<GameObject>();
                foreach (Transform child in go.transform)
                    children.Add(child.gameObject);
                Collect(children, path + "/", activeOnly, list);
            }
        }
    }
}
