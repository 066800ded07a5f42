/*
 * Drives the game from standard input in place of Unity's player loop. Start registers the scenes
 * and loads the main menu. Main then reads one command per line, hands it to Run, and prints
 * either Run's error text or the Screen dump. Run turns a key command into Engine.Hold plus
 * Engine.RunFrames, and a click into a call from Scenes.Buttons followed by two frames. Screen
 * reads the live scene through Engine.FindAll and writes lines for the dolphin, sharks, Nomable
 * objects, sonar targets, images and texts. The loop ends at the end of input or once
 * Application.quitting fires.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Assets.Scripts;
using Assets.Scripts.Intelligences;
using Assets.Scripts.Statistics;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Plays Unity's part: opens the main menu, runs one command a line from standard input and
    /// prints the screen after each. "N KEY..." holds keys for N frames, "click NAME" clicks a menu
    /// text.
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            // Format strings such as {2:F1} and the vector and colour ToString calls use the
            // current culture, so the invariant culture keeps '.' as the decimal mark and the
            // printed screen the same on every machine.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            var quit = false;
            // A menu Quit handler that calls Application.Quit sets this flag. The loop then stops
            // after printing that command's screen rather than reading another line.
            Application.quitting += () => quit = true;
            Start();
            Console.Write(Screen());

            string line;
            while (!quit && (line = Console.ReadLine()) != null)
            {
                // A failed command prints only its error, so the screen is not repeated; a
                // successful or empty line prints the new screen.
                Console.Write(Run(line) ?? Screen());
            }

            return 0;
        }

        public static void Start()
        {
            Scenes.Register();
            Engine.LoadScene("MainMenu");
        }

        /// <summary>Runs one command; returns an error message, or null when it ran.</summary>
        public static string Run(string line)
        {
            var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return null;
            }

            if (words[0] == "click" && words.Length == 2)
            {
                // A click needs both an enabled Text of that name in the active scene and a
                // Buttons entry with the same key. For example, "click Resume" fails whenever the
                // game menu's Resume text is disabled, even though the handler is registered.
                var enabled = Engine.FindAll<Text>().Any(t => t.name == words[1] && t.enabled);
                if (!enabled || !Scenes.Buttons.ContainsKey(words[1]))
                {
                    return "no enabled button " + words[1] + "\n";
                }

                Scenes.Buttons[words[1]]();
                // Two frames run after the handler. If it queues a scene load, the first frame
                // ends by loading the new scene, and the second runs Start and the updates of the
                // new scene's behaviours before the screen is printed.
                Engine.RunFrames(2);
                return null;
            }

            int frames;
            // Counts below zero are refused, while 0 runs no frame at all. "30 W UpArrow" holds W
            // and UpArrow for 30 frames, which is 0.6 s of Time.time at 0.02 s a frame.
            if (!int.TryParse(words[0], out frames) || frames < 0)
            {
                return "commands: N [KEY...] | click NAME\n";
            }

            var keys = new KeyCode[words.Length - 1];
            for (var i = 1; i < words.Length; i++)
            {
                // Enum.TryParse is case-sensitive here, so "w" is refused while "W" works. A
                // number such as "3" also parses, as the KeyCode with that value.
                if (!Enum.TryParse(words[i], out keys[i - 1]))
                {
                    return "unknown key " + words[i] + "; keys: " + string.Join(" ", Enum.GetNames(typeof(KeyCode))) + "\n";
                }
            }

            // The keys stay held only for this command's frames. Hold() with no keys releases them
            // all. Because the engine still remembers the last held set, the first frame of the
            // next command reports each of those keys as released.
            Engine.Hold(keys);
            Engine.RunFrames(frames);
            Engine.Hold();
            return null;
        }

        public static string Screen()
        {
            var screen = new StringBuilder();
            screen.AppendFormat("== {0}  t={1:F2}s\n", Engine.SceneName, Time.time);

            // Only the first dolphin is described. Fog and water state are printed only when a
            // dolphin exists, which is the case in the game scenes but not in the main menu.
            var dolphin = Engine.FindAll<DolphinController>().FirstOrDefault();
            if (dolphin != null)
            {
                screen.AppendFormat("Dolphin at {0} facing {1} speed {2:F1} tail {3:F1}{4}{5}{6}\n",
                    dolphin.transform.position, dolphin.transform.forward, dolphin.RigidBody.velocity.magnitude, dolphin.DolphinAnimator.speed,
                    dolphin.IsUnderwater ? ", underwater" : ", above water",
                    dolphin.SonarRings.isPlaying ? ", sonar rings" : string.Empty,
                    dolphin.SplashEffect.isPlaying ? ", splash" : string.Empty);
                // The splash is a one-shot effect: shown once, then it has played.
                dolphin.SplashEffect.Stop();
                screen.AppendFormat("Fog {0} density {1:F2} colour {2}; water displacement {3}\n",
                    RenderSettings.fog ? "on" : "off", RenderSettings.fogDensity, RenderSettings.fogColor,
                    Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_ON") ? "on" : "off");
            }

            foreach (var shark in Engine.FindAll<SharkIntelligence>())
            {
                // This assumes every shark carries a SharkStatisticsManager, as World gives its
                // shark.
                var statistics = shark.GetComponent<SharkStatisticsManager>();
                screen.AppendFormat("Shark {0} health {1:F0} at {2}\n",
                    shark.StateManager.State, statistics.Health.Value, shark.transform.position);
            }

            foreach (var salmon in Engine.FindAll<Nomable>())
            {
                screen.AppendFormat("{0} at {1}\n", salmon.name, salmon.transform.position);
            }

            foreach (var sonarable in Engine.FindAll<Sonarable>())
            {
                var light = sonarable.GetComponent<Light>();
                // The halo appears only when the object has a Light and that light is enabled;
                // World's shark starts with its light switched off.
                screen.AppendFormat("{0} ({1}) colour {2}{3}\n", sonarable.name, sonarable.Interest, sonarable.Material.color,
                    light != null && light.enabled ? ", halo" : string.Empty);
            }

            foreach (var image in Engine.FindAll<Image>().Where(i => i.enabled))
            {
                screen.AppendFormat("  [{0}] {1}fill {2:F2} alpha {3:F2}\n", image.name,
                    image.sprite == null ? string.Empty : "sprite " + image.sprite.name + ", ", image.fillAmount, image.color.a);
            }

            // Texts with an empty string are skipped, so the empty message boxes stay silent until
            // something writes to them. Newlines become " | " so each text keeps to one line.
            foreach (var text in Engine.FindAll<Text>().Where(t => t.enabled && t.text.Length > 0))
            {
                screen.AppendFormat("  {0}: {1}\n", text.name, text.text.Replace("\n", " | "));
            }

            return screen.ToString();
        }
    }
}
