using System;
using System.Globalization;
using System.Linq;
using Assets.Scripts.Common;
using Assets.Scripts.Intelligences;
using Assets.Scripts.Statistics;
using UnityEngine;
using UnityStandardAssets.Water;
using Xunit;
using static Tests.Play;

namespace Tests
{
    /// <summary>
    /// One test a job, played from the player's scenes with keys and clicks.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void MainMenuOpensTheScenesAndQuits()
        {
            Assert.Contains("Sandbox: Sandbox", Open("MainMenu"));
            Assert.StartsWith("== Sandbox", Do("click Sandbox"));
            Open("MainMenu");
            Assert.StartsWith("== Level1", Do("click Level1"));

            Open("MainMenu");
            var quit = false;
            Action onQuit = () => quit = true;
            Application.quitting += onQuit;
            Do("click Quit");
            Application.quitting -= onQuit;
            Assert.True(quit);
        }

        [Fact]
        public void EscapeTogglesTheGameMenuAndItsButtonsWork()
        {
            Open("Sandbox");
            Assert.DoesNotContain("Resume: Resume", Do("1"));
            Assert.Contains("Resume: Resume", Do("1 Escape", "1"));
            Assert.DoesNotContain("Resume: Resume", Do("1 Escape", "1"));
            Do("1 Escape", "1");
            Assert.DoesNotContain("Resume: Resume", Do("click Resume"));
            Assert.NotNull(Player.Program.Run("click Resume"));
            Do("1 Escape", "1");
            Assert.StartsWith("== MainMenu", Do("click MainMenu"));
        }

        [Fact]
        public void DolphinTurnsThrustsLevelsAndLeaps()
        {
            Open("Sandbox");
            Do("30 RightArrow", "1");
            Assert.True(Dolphin.transform.forward.x > 0.999f);
            Do("10 Q", "1");
            Assert.True(Dolphin.transform.up.y < 0.9f);
            Do("250");
            Assert.True(Dolphin.transform.up.y > 0.99f);

            Assert.Contains(", underwater", Tap("W", 1));
            Assert.InRange(Dolphin.RigidBody.velocity.magnitude, 4.5f, 5f);
            Assert.Equal(Dolphin.RigidBody.velocity.magnitude / 4, Dolphin.DolphinAnimator.speed, 0.1f);
            Tap("W", 5);
            var fast = Dolphin.RigidBody.velocity.magnitude;
            Assert.True(fast > 20);
            Tap("W", 1);
            Assert.True(Dolphin.RigidBody.velocity.magnitude < fast);
            Assert.Equal(-0.5f, Physics.gravity.y);
            Assert.Equal(1.1f, Dolphin.RigidBody.drag);

            // A tap above water, against the same leap without it: a fifth of the thrust.
            Func<bool, float> leap = tap =>
            {
                Open("Sandbox");
                Do("15 DownArrow");
                Tap("W", 5);
                for (var i = 0; i < 100 && Dolphin.EnviromentManager.IsCameraUnderwater; i++)
                {
                    Do("1");
                }

                Assert.Contains("tail 0.0, above water", Do(tap ? "1 W" : "1", "1"));
                Assert.Equal(-10f, Physics.gravity.y);
                Assert.Equal(0.5f, Dolphin.RigidBody.drag);
                return Dolphin.RigidBody.velocity.magnitude;
            };
            var thrust = leap(true) - leap(false);
            Assert.InRange(thrust, 0.5f, 1.5f);

            var splashed = false;
            for (var i = 0; i < 200 && !splashed; i++)
            {
                splashed = Do("1").Contains(", splash");
            }

            Assert.True(splashed);
            Assert.True(Dolphin.IsUnderwater);
        }

        [Fact]
        public void FCyclesTheSonarAbilitiesAndShiftPlaysTheRings()
        {
            Assert.Contains("[SonarAbility] sprite SonarVision", Open("Sandbox"));
            Assert.Contains("[SonarAbility] sprite SonarActivate", Tap("F", 1));
            Assert.Contains("[SonarAbility] sprite SonarShock", Tap("F", 1));
            Assert.Contains("[SonarAbility] sprite SonarVision", Tap("F", 1));
            Assert.Contains(", sonar rings", Do("3 LeftShift"));
            Assert.DoesNotContain(", sonar rings", Do("1"));
        }

        [Fact]
        public void SonarVisionColoursByInterestAndRestores()
        {
            Open("Sandbox");
            var screen = Do("3 LeftShift");
            Assert.Contains("Shark (Danger) colour (1.00, 0.10, 0.00, 1.00), halo", screen);
            Assert.Contains("PuzzlePlayCube (Activeble) colour (0.00, 0.20, 1.00, 1.00)", screen);
            Assert.Contains("Pillar (None) colour (1.00, 1.00, 1.00, 1.00)", screen);
            Assert.Contains("Fog off density 0.01", screen);

            screen = Do("1");
            Assert.Contains("Shark (Danger) colour (0.50, 0.50, 0.55, 1.00)\n", screen);
            Assert.Contains("Pillar (None) colour (0.50, 0.50, 0.50, 1.00)", screen);
            Assert.Contains("Fog on density 0.05", screen);
        }

        [Fact]
        public void AirDrainsUnderWaterThenHealthUntilDeath()
        {
            Open("Sandbox");
            Assert.Contains("[AirFull] fill 0.95", Do("100"));
            Do("15 DownArrow");
            Tap("W", 5);
            Assert.Contains("[AirFull] fill 1.00", Do("30"));

            Assert.Contains("[AirFull] fill 0.00", Do("15 UpArrow", "2100"));
            Assert.InRange(Find<UnityEngine.UI.Image>("HealthFull").fillAmount, 0.5f, 0.99f);
            Assert.True(Find<UnityEngine.UI.Image>("DrowningIndicator").color.a > 0.5f);

            var screen = Do("500");
            Assert.Contains("SpecialMessage: Sorry, You died!", screen);
            Assert.Contains("[HealthFull] fill 0.00", screen);
            Assert.Contains("Resume: Resume", Do("1 Escape", "1"));
            Assert.Contains("Resume: Resume", Do("click Resume"));
        }

        [Fact]
        public void FishSchoolLoopsItsRouteAndASalmonHeals()
        {
            Open("Sandbox");
            var school = Find<FishIntelligence>();
            Assert.Equal(3, Engine.FindAll<Nomable>().Count(n => n.transform.parent == school.transform));
            var screen = Do("400");
            Assert.True(school.transform.position.x < -15.5f && school.transform.position.z > 24.5f);

            var health = Dolphin.GetComponent<DolphinStatisticsManager>().Health;
            health.Decrease(60);
            for (var i = 0; i < 40 && Salmon(screen).Length == 3; i++)
            {
                var salmon = Salmon(screen)[0];
                Steer(() => salmon);
                Tap("W", 1);
                screen = Do("10");
            }

            var eaten = 3 - Salmon(screen).Length;
            Assert.InRange(eaten, 1, 3);
            Assert.Equal(40f + 20 * eaten, health.Value);
        }

        /// <summary>The salmon positions the screen prints.</summary>
        private static Vector3[] Salmon(string screen)
        {
            return screen.Split('\n').Where(l => l.StartsWith("Salmon(Clone) at ("))
                .Select(l => l.Substring(18, l.Length - 19).Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray())
                .Select(v => new Vector3(v[0], v[1], v[2])).ToArray();
        }

        [Fact]
        public void SharkChasesAndBitesEveryHalfSecond()
        {
            Open("Sandbox");
            var shark = Find<SharkIntelligence>();
            Assert.Contains("Shark Patroling", Do("1"));
            for (var i = 0; i < 100 && shark.StateManager.State == AIStates.Patroling; i++)
            {
                Steer(() => shark.transform.position);
                Tap("W", 2);
                Do("5");
            }

            Assert.Equal(AIStates.Chasing, shark.StateManager.State);
            var health = Dolphin.GetComponent<DolphinStatisticsManager>().Health;
            for (var i = 0; i < 500 && health.Value == 100; i++)
            {
                Do("1");
            }

            Assert.Equal(AIStates.Attacking, shark.StateManager.State);
            Assert.Equal(90f, health.Value);
            Do("24");
            Assert.Equal(90f, health.Value);
            Assert.Contains("[HealthFull] fill 0.80", Do("1"));
        }

        [Fact]
        public void PlayCubeInTheRightTriggerMarksThePillar()
        {
            Open("Sandbox");
            Tap("F", 1);
            Tap("LeftShift", 2);
            var screen = Do("60");
            Assert.Contains("Pillar (Activeble)", screen);
            Assert.Contains("PuzzlePlayCube (Success)", screen);

            Tap("LeftShift", 3);
            screen = Do("100");
            Assert.Contains("Pillar (None)", screen);
            Assert.Contains("PuzzlePlayCube (Activeble)", screen);
        }

        [Fact]
        public void WaterDisplacementFollowsDisplaceAndMeshesTakeEdits()
        {
            Assert.Contains("water displacement on", Open("Sandbox"));
            Find<GerstnerDisplace>().enabled = false;
            Assert.True(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_OFF"));
            Assert.Contains("water displacement off", Do("1"));
            Find<GerstnerDisplace>().enabled = true;
            Assert.Contains("water displacement on", Do("1"));

            var mesh = new Mesh { vertices = new[] { new Vector3(1, 2, 3) }, normals = new[] { Vector3.up } };
            var container = new MeshContainer(mesh);
            container.vertices[0] = new Vector3(4, 5, 6);
            container.normals[0] = Vector3.forward;
            Assert.Equal(2f, mesh.vertices[0].y);
            container.Update();
            Assert.Equal(5f, mesh.vertices[0].y);
            Assert.Equal(1f, mesh.normals[0].z);
        }
    }
}
