/*
 * Drives the game through the same text interface a user has: Program.Start opens it, each command
 * line goes to Program.Run, and Program.Screen returns the printed screen that tests search. Every
 * helper works on that one static Program and its scene, so test parallelization is switched off
 * for the assembly. Steer builds its arrow-key commands from the dolphin's current transform, so
 * it reads the scene again between every step.
 */
using System;
using System.Linq;
using Assets.Scripts;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Plays the game through the player, as a user types commands and reads the screen.
    /// </summary>
    public static class Play
    {
        public static string Open(string scene)
        {
            Program.Start();
            return scene == "MainMenu" ? Program.Screen() : Do("click " + scene);
        }

        /// <summary>
        /// Any non-null result from Program.Run fails the test at that line; the screen is read
        /// only after all lines have run.
        /// </summary>
        public static string Do(params string[] lines)
        {
            foreach (var line in lines)
            {
                Assert.Null(Program.Run(line));
            }

            return Program.Screen();
        }

        public static string Tap(string key, int times)
        {
            for (var i = 0; i < times; i++)
            {
                Do("1 " + key, "1");
            }

            return Program.Screen();
        }

        public static T Find<T>(string name = null) where T : Component
        {
            // First throws if no component matches; a null name matches any component of the type.
            return Engine.FindAll<T>().First(c => name == null || c.name == name);
        }

        public static DolphinController Dolphin { get { return Find<DolphinController>(); } }

        /// <summary>Turns the dolphin with the arrows until it faces the point, as a user steers by the printed positions.</summary>
        public static void Steer(Func<Vector3> target)
        {
            // Takes at most 200 one-step corrections and returns without failing if the dolphin is
            // still not aligned.
            for (var i = 0; i < 200; i++)
            {
                var t = Dolphin.transform;
                var to = (target() - t.position).normalized;
                // The dot products give the target direction's parts along the dolphin's right, up
                // and forward axes; within 0.05 on both sides while ahead counts as facing.
                float right = Dot(to, t.right), up = Dot(to, t.up), ahead = Dot(to, t.forward);
                if (ahead > 0 && Math.Abs(right) < 0.05f && Math.Abs(up) < 0.05f)
                {
                    return;
                }

                // Yaw turns toward the side when off-axis or behind; a target straight behind has
                // right 0 and gets RightArrow. Pitch is adjusted only once the target is ahead,
                // with positive up mapped to DownArrow.
                var yaw = ahead < 0 || Math.Abs(right) >= 0.05f ? (right >= 0 ? "RightArrow" : "LeftArrow") : string.Empty;
                var pitch = ahead > 0 && Math.Abs(up) >= 0.05f ? (up > 0 ? "DownArrow" : "UpArrow") : string.Empty;
                Do("1 " + yaw + " " + pitch);
            }
        }

        private static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }
    }
}
