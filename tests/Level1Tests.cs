/*
 * Plays Level1 from its first instruction to the win screen through the Play helpers, asserting
 * the screen text at every stage. Each stage only starts after the previous one's message appears,
 * and every step depends on where the last one left the dolphin, so the steps must run in this
 * order. Loops with caps stand in for a user steering by eye: they re-aim and push forward until a
 * condition holds or the cap runs out.
 */
using Assets.Scripts.Common;
using Assets.Scripts.Intelligences;
using Assets.Scripts.Rendering;
using Assets.Scripts.Statistics;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
    public class Level1Tests
    {
        [Fact]
        public void ChallengesRunInOrderToTheWin()
        {
            Open("Level1");
            Assert.Contains("MainMessageBox: Swim through the violet hoop ahead faster than 16. | Tap W to speed up.", Do("3"));
            Tap("W", 5);
            Assert.Contains("Well done, that was fast!", Do("60"));

            Do("15 DownArrow");
            Tap("W", 5);
            Assert.Contains("What a jump!", Do("100"));

            Do("15 UpArrow", "10");
            Tap("W", 4);
            Assert.Contains("Through!", Do("100"));

            var shark = Find<SharkIntelligence>();
            // Pitching down, then six W bursts each followed by a pause, keeps the dolphin moving
            // until the escape message shows and the shark stops following.
            Do("3 DownArrow");
            for (var i = 0; i < 6; i++)
            {
                Do("1 W", "5");
            }

            Assert.Contains("You escaped!", Do("100"));
            Assert.False(shark.FollowDolphin);

            Tap("F", 2);
            Steer(() => shark.transform.position);
            Assert.Contains("You stunned him! Strike now!", Do("5 LeftShift"));
            var statistics = shark.GetComponent<SharkStatisticsManager>();
            // Rams the shark at most 20 times, re-aiming before each, and stops early once its
            // health reaches zero.
            for (var i = 0; i < 20 && statistics.Health.Value > 0; i++)
            {
                Steer(() => shark.transform.position);
                Tap("W", 3);
                Do("15");
            }

            Assert.Equal(AIStates.Dead, shark.StateManager.State);
            var sharkHeight = shark.transform.position.y;
            Assert.Contains("The shark is dead!", Do("1"));
            // One more step after death lowers the shark's height, so the body sinks.
            Assert.True(shark.transform.position.y < sharkHeight);

            Tap("F", 2);
            Tap("LeftShift", 2);
            Assert.Contains("The gate is open!", Do("60"));
            Assert.Equal(11f, Find<Transform>("Gate").position.y, 0.01f);

            var approach = new Vector3(0, 5, 102);
            // Swims toward a point before the gate until within 2 units or 30 tries pass; the next
            // loop pushes on toward z 110 until the win message appears.
            for (var i = 0; i < 30 && Vector3.Distance(Dolphin.transform.position, approach) > 2; i++)
            {
                Steer(() => approach);
                Tap("W", 1);
                Do("10");
            }

            var won = string.Empty;
            for (var i = 0; i < 20 && !won.Contains("SpecialMessage: You won this level!"); i++)
            {
                Steer(() => new Vector3(0, 5, 110));
                Tap("W", 1);
                won = Do("5");
            }

            Assert.Contains("SpecialMessage: You won this level!", won);
            Assert.Contains("[Overlay]", Do("1 Escape", "1"));
        }
    }
}
