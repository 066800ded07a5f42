/*
 * One pillar puzzle. When an object tagged "PuzzleKey" enters the child "TriggerPlate" hitbox, it
 * sets the key cube's sonar interest to Success and raises Solved. PuzzleChallenge listens to two
 * of these.
 */
using Assets.Scripts.Common;
using Assets.Scripts.ExtensionMethods;
using Assets.Scripts.Scripts;
using Assets.Scripts.Statistics;
using System;
using UnityEngine;

namespace Assets.Scripts.Challenges.Puzzles
{
    public class PuzzleManager : FixedComponentBase
    {
        public event EventHandler Solved;

        public Hitbox TriggerPlate { get; set; }

        public PlayCubeActivable KeyCube { get; private set; }
        public Sonarable KeyCubeSonarable { get; private set; }

        protected override void InjectDependencies()
        {
            base.InjectDependencies();
            this.TriggerPlate = this.GetChildComponent<Hitbox>("TriggerPlate");
            // The activable and the sonarable components are both read from the same child,
            // "KeyCube".
            this.KeyCube = this.GetChildComponent<PlayCubeActivable>("KeyCube");
            this.KeyCubeSonarable = this.GetChildComponent<Sonarable>("KeyCube");
        }

        protected override void OnInit()
        {
            this.TriggerPlate.TriggerEnter += this.TriggerPlate_TriggerEnter;
        }

        private void TriggerPlate_TriggerEnter(object sender, HitboxTriggerEventArgs e)
        {
            // Any object with this tag counts, not only KeyCube, and every entry raises Solved
            // again.
            if (e.TargetGameObject.tag == "PuzzleKey")
            {
                this.OnSolved();
            }
        }

        private void OnSolved()
        {
            this.KeyCubeSonarable.Interest = Sonarable.ObjectInterest.Success;

            this.Solved.SafeRaise(this);
        }
    }
}
