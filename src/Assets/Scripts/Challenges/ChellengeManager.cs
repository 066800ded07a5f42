/*
 * Runs the challenge components on this GameObject one at a time, in ascending Order. A single
 * enumerator over the sorted list holds the position. Only the current challenge carries the
 * manager's handlers, and they move on when it reports success. The first challenge is activated
 * from OnUpdate once it reports IsInitialized. Each later one is activated directly inside
 * ActivateNext.
 */
using Assets.Scripts.Scripts;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Rendering;

namespace Assets.Scripts.Challenges
{
    public class ChellengeManager : FixedComponentBase
    {
        protected List<ChallengeBase> Challenges { get; private set; }
        protected IEnumerator<ChallengeBase> ChallengeEnumerator { get; private set; }
        /// <summary>
        /// Null before the first MoveNext and after the enumerator passes the end. The null checks
        /// in OnUpdate and ActivateNext rely on this.
        /// </summary>
        protected ChallengeBase CurrentChallenge { get { return this.ChallengeEnumerator.Current; } }

        protected override void InjectDependencies()
        {
            base.InjectDependencies();

            // OrderBy is stable, so challenges with equal Order keep the order GetComponents
            // returned them in.
            this.Challenges = this.GetComponents<ChallengeBase>()
                .OrderBy(c => c.Order)
                .ToList();

            // The Challenges list must not change after this, or the next MoveNext throws
            // InvalidOperationException.
            this.ChallengeEnumerator = this.Challenges.GetEnumerator();
        }

        protected override void OnInit()
        {
            base.OnInit();

            // With no challenges attached, MoveNext is false and CurrentChallenge stays null, so
            // OnUpdate does nothing.
            if (this.ChallengeEnumerator.MoveNext())
            {
                this.CurrentChallenge.Activated += this.CurrentChallenge_Activated;
                this.CurrentChallenge.SuccessfulyDone += this.CurrentChallenge_SuccessfulyDone;
            }
        }

        protected override void OnUpdate()
        {
            // Waits for the challenge's own initialization before activating it. The !IsActive
            // check stops the activation from repeating every frame.
            if (this.CurrentChallenge != null && this.CurrentChallenge.IsInitialized && !this.CurrentChallenge.IsActive)
            {
                this.CurrentChallenge.IsActive = true;
            }
        }

        /// <summary>
        /// Detaches from the finished challenge first, so it can no longer drive the manager. Past
        /// the last challenge, CurrentChallenge becomes null and nothing further runs.
        /// </summary>
        public void ActivateNext()
        {
            if (this.CurrentChallenge != null)
            {
                this.CurrentChallenge.Activated -= this.CurrentChallenge_Activated;
                this.CurrentChallenge.SuccessfulyDone -= this.CurrentChallenge_SuccessfulyDone;
            }

            if (this.ChallengeEnumerator.MoveNext())
            {
                this.CurrentChallenge.Activated += this.CurrentChallenge_Activated;
                this.CurrentChallenge.SuccessfulyDone += this.CurrentChallenge_SuccessfulyDone;
                // Activated at once, without the IsInitialized wait used for the first challenge.
                this.CurrentChallenge.IsActive = true;
            }
        }

        protected virtual void CurrentChallenge_SuccessfulyDone(object sender, EventArgs e)
        {
            this.ActivateNext();
        }

        /// <summary>
        /// Empty hook that subclasses can override.
        /// </summary>
        protected virtual void CurrentChallenge_Activated(object sender, EventArgs e)
        {
           
        }
    }
}
