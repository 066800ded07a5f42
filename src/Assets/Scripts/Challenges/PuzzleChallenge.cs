/*
 * Completes when both pillar puzzles have reported Solved, in either order. Each handler sets its
 * own flag and then checks the other's. Success moves the Gate and runs the base success handling.
 * Neither handler checks IsActive, so solving both pillars completes the challenge whenever it
 * happens.
 */
using Assets.Scripts.Challenges.Puzzles;
using Assets.Scripts.ExtensionMethods;
using System;
using UnityEngine;

namespace Assets.Scripts.Challenges
{
    public class PuzzleChallenge : ChallengeBase
    {
        public PuzzleManager PuzzlePillarA { get; private set; }
        public PuzzleManager PuzzlePillarB { get; private set; }
        public GameObject Gate { get; private set; }

        /// <summary>
        /// Never reset, so once a pillar reports solved it stays counted.
        /// </summary>
        private bool ASolved;
        private bool BSolved;

        protected override void InjectDependencies()
        {
            base.InjectDependencies();

            this.PuzzlePillarA = this.GetGameObjectComponent<PuzzleManager>("PillarPuzzleA");
            this.PuzzlePillarB = this.GetGameObjectComponent<PuzzleManager>("PillarPuzzleB");
            // GameObject.Find returns null when no active object named "Gate" exists; the
            // Translate in OnSuccessfulyDone would then throw.
            this.Gate = GameObject.Find("Gate");
        }

        protected override void OnInit()
        {
            this.PuzzlePillarA.Solved += this.PuzzlePillarA_Solved;
            this.PuzzlePillarB.Solved += this.PuzzlePillarB_Solved;
        }

        private void PuzzlePillarB_Solved(object sender, EventArgs e)
        {
            this.BSolved = true;

            if (this.ASolved)
            {
                // Example: A is solved first and only sets ASolved; B's later handler finds
                // ASolved true and completes.
                this.OnSuccessfulyDone();
            }
        }

        private void PuzzlePillarA_Solved(object sender, EventArgs e)
        {
            this.ASolved = true;

            if (this.BSolved)
            {
                this.OnSuccessfulyDone();
            }
        }

        protected override void OnSuccessfulyDone()
        {
            // Only the first success counts.
            if (this.IsSuccessfullyDone)
            {
                return;
            }

            // Raises the gate 6 units along its own up axis.
            this.Gate.transform.Translate(Vector3.up * 6f);
            base.OnSuccessfulyDone();
        }
    }
}
