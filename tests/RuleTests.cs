/*
 * Checks the game's rules one at a time, from plain objects such as statistics, countdowns and
 * field-of-view math built directly, to scene behaviour. Scene tests open Sandbox or Level1
 * through Play, place the dolphin's rigidbody by hand, let Do advance the game and then assert on
 * state or screen text. Each test opens its own scene, so none depends on another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Challenges;
using Assets.Scripts.Common;
using Assets.Scripts.ExtensionMethods;
using Assets.Scripts.Intelligences;
using Assets.Scripts.Rendering;
using Assets.Scripts.Statistics;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
    /// <summary>
    /// The rules, branches and error paths the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        /// <summary>A challenge step that the test finishes by hand.</summary>
        public class Step : ChallengeBase
        {
            public void Finish()
            {
                this.OnSuccessfulyDone();
            }
        }

        [Fact]
        public void ActorStatisticClampsAndRaisesChangedThenTheDirection()
        {
            var statistic = new ActorStatistic();
            var events = new List<string>();
            statistic.Changed += (s, e) => events.Add("Changed " + e.OldValue + ">" + e.NewValue);
            statistic.Increased += (s, e) => events.Add("Increased");
            statistic.Decreased += (s, e) => events.Add("Decreased");

            // 130 is clamped to the maximum of 100, giving Changed 0>100; Decrease(105) then stops
            // at 0, not -5.
            statistic.Value = 130;
            Assert.True(statistic.IsMaximal);
            statistic.Decrease(105);
            Assert.True(statistic.IsMinimal);
            // Setting 0 over 0 still raises Changed 0>0 but neither direction event; Increase(50)
            // then gives Fraction 0.5 of the 100 range.
            statistic.Value = 0;
            statistic.Increase(50);
            Assert.Equal(0.5f, statistic.Fraction);

            Assert.Equal(new[] { "Changed 0>100", "Increased", "Changed 100>0", "Decreased", "Changed 0>0", "Changed 0>50", "Increased" }, events);
        }

        [Fact]
        public void CountdownElapsesOnceAndStaysAtZero()
        {
            var countdown = new Countdown();
            var elapsed = 0;
            countdown.Elapsed += (s, e) => elapsed++;
            // One CountDown(1) on a count of 0.05 leaves ElapsedFraction 0.6; Elapsed has not
            // fired after the second call, fires once by the fourth, and TimeLeft then stays at 0.
            countdown.SetCount(0.05f);
            countdown.CountDown(1);
            Assert.Equal(0.6f, countdown.ElapsedFraction, 3);
            countdown.CountDown(1);
            Assert.Equal(0, elapsed);
            countdown.CountDown(1);
            countdown.CountDown(1);
            Assert.Equal(1, elapsed);
            Assert.True(countdown.IsElapsed);
            Assert.Equal(0f, countdown.TimeLeft);
        }

        [Fact]
        public void SonarAbilitiesWrapAroundAndReportEachSwitch()
        {
            var abilities = new SonarAbilityCollection();
            // With no abilities added, the active one reports Unknown instead of failing.
            Assert.Equal(SonarAbilityType.Unknown, abilities.ActiveAbility.Type);
            abilities.AllAbilities.Add(SonarAbility.CreateVisionSkill());
            abilities.AllAbilities.Add(SonarAbility.CreateActivateSkill());
            abilities.AllAbilities.Add(SonarAbility.CreateShockWaveSkill());
            var reported = new List<SonarAbilityType>();
            abilities.ActiveAbilityChanged += (s, e) => reported.Add(e.AbilityType);

            // Setting index 2 reports ShockWave; incrementing past the last of three wraps to 0
            // and reports Vision, one event per switch.
            abilities.ActiveAbilityIndex = 2;
            abilities.ActiveAbilityIndex++;

            Assert.Equal(0, abilities.ActiveAbilityIndex);
            Assert.Equal(new[] { SonarAbilityType.ShockWave, SonarAbilityType.Vision }, reported);
        }

        [Fact]
        public void PathLoopsBackToTheFirstWaypoint()
        {
            var path = new PathContainer();
            path.Waipoints.AddRange(new[] { Vector3.up, Vector3.right });
            Assert.Equal(1f, path.CurrentWaypoint.y);
            // With two waypoints, the second NextWaipoint call returns to the first, Vector3.up.
            path.NextWaipoint();
            Assert.Equal(1f, path.CurrentWaypoint.x);
            path.NextWaipoint();
            Assert.Equal(1f, path.CurrentWaypoint.y);
        }

        [Fact]
        public void NavigatorTurnsGraduallyAndStopsShortOfItsDestination()
        {
            Open("Sandbox");
            var navigator = new GameObject("Boat").AddComponent<SimpleNavigator>();
            navigator.Speed = 1;
            navigator.AngularSpeed = 30;
            // The boat's default forward is +z, 90 degrees from the destination's +x; after
            // Do("1") it is 60, so the turn is gradual. It ends between 0.01 and 1 short of x 10.5
            // and stays put for 5 more.
            navigator.Destination = new Vector3(10.5f, 0, 0);

            Do("1");
            Assert.Equal(60f, Vector3.Angle(navigator.transform.forward, Vector3.right), 1);
            Do("30");
            var stop = navigator.transform.position;
            Assert.InRange((navigator.Destination - stop).magnitude, 0.01f, 1f);
            Assert.True(navigator.IsFacingTarget);
            Do("5");
            Assert.Equal(stop.x, navigator.transform.position.x);
        }

        [Fact]
        public void FieldOfViewChecksHalfAnglesAndDistance()
        {
            var eye = new GameObject("Eye").transform;
            // Angles are full spans: 140 horizontal allows 69 but not 71 degrees off centre, 50
            // vertical allows 24 but not 26, and 31 exceeds the 30 distance; a point straight
            // behind is outside.
            var view = new FieldOfView { HorizontalAngle = 140, VerticalAngle = 50, Distance = 30 };
            Func<float, Vector3, float, Vector3> point = (angle, axis, distance) => Quaternion.AngleAxis(angle, axis) * Vector3.forward * distance;

            Assert.True(view.IsInside(eye, point(69, Vector3.up, 10)));
            Assert.False(view.IsInside(eye, point(71, Vector3.up, 10)));
            Assert.True(view.IsInside(eye, point(-24, Vector3.right, 10)));
            Assert.False(view.IsInside(eye, point(-26, Vector3.right, 10)));
            Assert.False(view.IsInside(eye, point(0, Vector3.up, 31)));
            Assert.False(view.IsInside(eye, point(180, Vector3.up, 5)));
        }

        [Fact]
        public void HoopCountsOnlyObliquePasses()
        {
            Open("Sandbox");
            var hoop = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Hoop")).GetComponent<HoopController>();
            hoop.transform.position = new Vector3(0, 0, -30);
            var passes = new List<double>();
            hoop.HoopDone += (s, e) => passes.Add(Math.Round(e.Angle));

            // Each pass starts 3 units before the hoop centre and moves through it at speed 10
            // along the tilted direction; only the 45-degree pass is reported, and that single
            // pass leaves IsDone false.
            foreach (var angle in new[] { 2f, 45f, 90f, 135f })
            {
                var direction = Quaternion.AngleAxis(angle, Vector3.right) * Vector3.down;
                Dolphin.RigidBody.position = hoop.transform.position - direction * 3;
                Dolphin.RigidBody.velocity = direction * 10;
                Do("30");
            }

            Assert.Equal(new[] { 45.0 }, passes);
            Assert.False(hoop.IsDone);
        }

        [Fact]
        public void MenuShownWhileNotResumableStaysShown()
        {
            Open("Sandbox");
            // With IsResumable false, neither Escape nor clicking Resume hides the menu.
            Find<GameMenuManager>().IsResumable = false;
            Assert.Contains("Resume: Resume", Do("1 Escape", "1"));
            Assert.Contains("Resume: Resume", Do("1 Escape", "1"));
            Assert.Contains("Resume: Resume", Do("click Resume"));
        }

        [Fact]
        public void ChallengesRunByTheirOrderAndAFinishedOneCannotAdvanceAgain()
        {
            Open("Sandbox");
            var manager = new GameObject("Steps");
            manager.AddComponent<ChellengeManager>();
            // Steps are added with orders 2, 0, 1, so steps[1] holds order 0 and is shown first.
            var steps = new[] { 2, 0, 1 }.Select(order =>
            {
                var step = manager.AddComponent<Step>();
                step.Order = order;
                step.Instructions.Add("step " + order);
                return step;
            }).ToArray();

            Assert.Contains("MainMessageBox: step 0", Do("3"));
            steps[1].Finish();
            Assert.Contains("MainMessageBox: step 1", Do("1"));
            // Finishing the order-0 step again does not activate order 2; only finishing order 1,
            // steps[2], does.
            steps[1].Finish();
            Assert.False(steps[0].IsActive);
            steps[2].Finish();
            Assert.True(steps[0].IsActive);
        }

        [Fact]
        public void PuzzleChallengeWaitsForBothPillarsInEitherOrder()
        {
            Open("Level1");
            var puzzle = Find<PuzzleChallenge>();
            // Pillar B is solved first to show that one plate alone is not enough; after both, the
            // gate sits at y 11.
            foreach (var pillar in new[] { puzzle.PuzzlePillarB, puzzle.PuzzlePillarA })
            {
                Assert.False(puzzle.IsSuccessfullyDone);
                pillar.KeyCube.Rigidbody.position = pillar.TriggerPlate.transform.position;
                Do("2");
            }

            Assert.True(puzzle.IsSuccessfullyDone);
            Assert.Equal(11f, puzzle.Gate.transform.position.y, 0.01f);
            Assert.Contains("KeyCube (Success)", Do());
        }

        [Fact]
        public void SharkIsHurtOnlyAtSpeedAndKilledOnce()
        {
            Open("Sandbox");
            var shark = Find<SharkStatisticsManager>();
            shark.Intelligence.Navigator.IsEnabled = false;
            var kills = 0;
            shark.SharkKilled += (s, e) => kills++;
            // Places the dolphin 3 units along the shark's right from the named hitbox and sends
            // it back toward the hitbox at the given speed.
            Action<string, float> ram = (part, speed) =>
            {
                var target = Find<Hitbox>(part).transform.position;
                Dolphin.RigidBody.position = target + shark.transform.right * 3;
                Dolphin.RigidBody.velocity = shark.transform.right * -speed;
                Do("30");
            };

            // Speed 7 leaves health at 100, while 12 on Critical takes 65, down to 35; two Normal
            // rams at 12 then kill it, counted once, and the body is left non-kinematic.
            ram("Critical", 7);
            Assert.Equal(100f, shark.Health.Value);
            ram("Critical", 12);
            Assert.Equal(35f, shark.Health.Value);
            ram("Normal", 12);
            ram("Normal", 12);
            Assert.Equal(AIStates.Dead, shark.Intelligence.StateManager.State);
            Assert.Equal(1, kills);
            Assert.False(shark.SharkRigidbody.isKinematic);

            // The shock wave held on the dead shark stuns neither it nor the living shark behind it.
            var other = ((GameObject)UnityEngine.Object.Instantiate(shark.gameObject, shark.transform.position + new Vector3(0, 0, 20), Quaternion.identity)).GetComponent<SharkIntelligence>();
            // The dolphin is stopped 5 units behind the dead shark facing +z, with the copy 20
            // units further along +z, before F and LeftShift are pressed.
            Tap("F", 2);
            Dolphin.RigidBody.velocity = new Vector3();
            Dolphin.RigidBody.position = shark.transform.position - new Vector3(0, 0, 5);
            Dolphin.RigidBody.rotation = Quaternion.identity;
            Do("5 LeftShift");
            Assert.Equal(AIStates.Dead, shark.Intelligence.StateManager.State);
            Assert.Equal(1, kills);
            Assert.NotEqual(AIStates.Stunned, other.StateManager.State);
        }

        [Fact]
        public void HudShowsTheNewestThreeMessagesAndClearsTheImportantOneAfterThreeSeconds()
        {
            Open("Sandbox");
            var hud = Find<HudManager>();
            var first = hud.AddMessage("a");
            foreach (var text in new[] { "b", "c", "d" })
            {
                hud.AddMessage(text);
            }

            // Of four messages, the newest three are shown newest first, so "a" drops out; it is
            // then removed by the handle AddMessage returned.
            Assert.Contains("MainMessageBox: d | c | b\n", Do("1"));
            hud.RemoveMessage(first);
            hud.ShowImportantMessage("Now");
            // The important message is still shown, wrapped in bold, after 145 and is gone after
            // 10 more.
            Assert.Contains("ImportantMessageBox: <b>Now</b>", Do("145"));
            Assert.DoesNotContain("ImportantMessageBox", Do("10"));
        }

        [Fact]
        public void TutorialHoopPassedSlowlyAsksForMore()
        {
            Open("Level1");
            Do("3");
            // Two W taps instead of the five in the full playthrough pass the hoop too slowly for
            // success.
            Tap("W", 2);
            var screen = Do("100");
            Assert.Contains("Try harder!", screen);
            Assert.False(Find<FirstTutorialChallenge>().IsSuccessfullyDone);
        }

        [Fact]
        public void DivingBetweenTheJumpHoopsResetsTheFirst()
        {
            Open("Level1");
            Do("3");
            Tap("W", 5);
            Do("60");
            var jump = Find<HoopJumpingChallenge>();
            Assert.True(jump.IsActive);

            // The dolphin is sent up and forward through the first hoop, then left for 100 so that
            // hoop's done flag clears before the paired hoop is passed downward, leaving the
            // challenge unfinished.
            Dolphin.RigidBody.position = jump.FirstHoop.transform.position + new Vector3(0, -3, -3);
            Dolphin.RigidBody.velocity = new Vector3(0, 9, 9);
            Do("20");
            Assert.True(jump.FirstHoop.IsDone);
            Do("100");
            Assert.False(jump.FirstHoop.IsDone);

            Dolphin.RigidBody.position = jump.PairedHoop.transform.position + new Vector3(0, 2, -2);
            Dolphin.RigidBody.velocity = new Vector3(0, -5, 5);
            Do("20");
            Assert.True(jump.PairedHoop.IsDone);
            Assert.False(jump.IsSuccessfullyDone);
        }
    }
}
