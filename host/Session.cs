// The engine's part for this game: loads the scene, runs the frames and turns typed commands into input.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Ld31.Host
{
    /// <summary>
    /// Each input command applies its change and then runs one frame so the game sees it. "screen"
    /// and "map" only read state and run no frame.
    /// </summary>
    public class Session
    {
        /// <summary>
        /// Seconds per simulated frame: "wait 30" advances Time by one second.
        /// </summary>
        public const float FrameTime = 1f / 30;

        readonly TextWriter output;

        public Session(TextWriter output) { this.output = output; }

        /// <summary>
        /// Looked up on each use rather than stored, so it finds the Game object of whichever level
        /// is loaded now.
        /// </summary>
        public static Game Game { get { return GameObject.Find("Game").GetComponent<Game>(); } }

        public void Start(int? seed)
        {
            // Seeding comes before the scene is built, so map generation repeats for the same
            // seed.
            if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
            Scene.Register();
            Application.LoadLevel(Scene.Level);
            // One frame, so every component's Start has run before the first command.
            Frames(1);
        }

        public void Run(string line)
        {
            // Text after # is a comment, and runs of spaces count as one; an empty or comment-only
            // line does nothing.
            var words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            try
            {
                switch (words[0])
                {
                    case "wait": Frames(int.Parse(words[1])); break;
                    // Aims at the tile's centre, half a unit in from its corner, before turning
                    // the world point into screen coordinates.
                    case "tile": MoveMouse(Game.View.WorldToScreenPoint(new Vector3(int.Parse(words[1]) + 0.5f, int.Parse(words[2]) + 0.5f))); break;
                    // Takes y from the top, as GUI rects and the screen listing do, and flips it:
                    // "mouse 10 0" puts the mouse at y 768.
                    case "mouse": MoveMouse(new Vector3(float.Parse(words[1]), Screen.height - float.Parse(words[2]))); break;
                    case "click": Press(KeyCode.Mouse0); break;
                    case "rclick": Press(KeyCode.Mouse1); break;
                    case "down": Set(KeyCode.Mouse0, true); break;
                    case "up": Set(KeyCode.Mouse0, false); break;
                    case "key": Press(Enum.Parse<KeyCode>(words[1], true)); break;
                    case "hold": Set(Enum.Parse<KeyCode>(words[1], true), true); break;
                    case "release": Set(Enum.Parse<KeyCode>(words[1], true), false); break;
                    case "screen": PrintScreen(); break;
                    case "map": PrintMap(); break;
                    default: output.WriteLine("Unknown command: " + words[0]); break;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                // A missing word, a bad number or an unknown key name ends up here.
                output.WriteLine("Cannot read: " + line);
            }
        }

        void Frames(int count)
        {
            for (int i = 0; i < count; i++) Engine.Frame(FrameTime);
        }

        void MoveMouse(Vector3 position)
        {
            Input.mousePosition = position;
            Frames(1);
        }

        void Set(KeyCode key, bool pressed)
        {
            Input.Set(key, pressed);
            Frames(1);
        }

        void Press(KeyCode key)
        {
            // Two frames: the button is down in the first and released in the second, which is
            // when GUI buttons report a click.
            Set(key, true);
            Set(key, false);
        }

        // A GUI text without its rich-text colour tags
        public static string Plain(string text) { return Regex.Replace(text, "</?color[^>]*>", ""); }

        // Each control that OnGUI drew in the last frame, then the sounds played since the last look
        void PrintScreen()
        {
            foreach (var control in GUI.drawn)
            {
                var r = control.rect;
                var text = control.content.text + (control.content.image == null ? "" : " [" + control.content.image.name + "]")
                    + (string.IsNullOrEmpty(control.content.tooltip) ? "" : " (" + control.content.tooltip + ")") + (control.on ? " ON" : "");
                // One line per control, with the rect cut to whole numbers, e.g. "Toggle 10,700
                // 34x34: Hut [Hut] ON".
                output.WriteLine(control.kind + " " + (int)r.x + "," + (int)r.y + " " + (int)r.width + "x" + (int)r.height + ": " + Plain(text).Replace("\n", " / "));
            }
            var played = Game.Audio.Source.played;
            output.WriteLine("Sounds: " + string.Join(", ", played.Select(clip => clip.name)));
            // Cleared so the next listing shows only sounds played after this one.
            played.Clear();
        }

        // The map, top row first: a structure's first letter, or else the soil as a hex digit
        void PrintMap()
        {
            var data = Game.Map.Data;
            for (int y = data.GetLength(1) - 1; y >= 0; y--)
                output.WriteLine(string.Concat(Enumerable.Range(0, data.GetLength(0)).Select(x => data[x, y].Structure != null ? data[x, y].Structure.Name[0] : data[x, y].Soil.ToString("x")[0])));
        }
    }
}
