/*
 * Challenge completed when the assigned shark's statistics manager reports it killed while this
 * challenge is active. Hurt and stun events only post HUD feedback. Both components are read from
 * SharkObject, which must be assigned, or injection throws.
 */
using Assets.Scripts.ExtensionMethods;
using Assets.Scripts.Intelligences;
using Assets.Scripts.Statistics;
using System;
using UnityEngine;

namespace Assets.Scripts.Challenges
{
    public class KillSharkChallenge : ChallengeBase
    {
        public GameObject SharkObject;
        public SharkIntelligence SharkIntelligence { get; private set; }
        public SharkStatisticsManager SharkStatistics { get; private set; }

        protected override void InjectDependencies()
        {
            base.InjectDependencies();

            if (this.SharkObject != null)
            {
                this.SharkIntelligence = this.SharkObject.GetComponent<SharkIntelligence>();
                // GetComponent returns null if the shark lacks this component. OnInit would then
                // throw when subscribing.
                this.SharkStatistics = this.SharkObject.GetComponent<SharkStatisticsManager>();
            }
            else
            {
                throw new Exception("Assign a shark!");
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Subscribed during init, so hurt and stun show on the HUD even before this challenge
            // is active.
            this.SharkStatistics.SharkHurt += this.SharkStatistics_SharkHurt;
            this.SharkStatistics.SharkKilled += SharkStatistics_SharkKilled;
            this.SharkStatistics.SharkStunned += SharkStatistics_SharkStunned;
        }

        private void SharkStatistics_SharkStunned(object sender, EventArgs e)
        {
            // There is no active check here, so the prompts appear whenever the shark is stunned.
            this.HudManager.ShowImportantMessage("You stunned him! Strike now!");
            this.HudManager.AddMessage("Charge at full speed into the shark.");
        }

        private void SharkStatistics_SharkKilled(object sender, EventArgs e)
        {
            // Counts only while this challenge is active and not yet done.
            if (this.IsSuccessfullyDone || !this.IsActive)
            {
                return;
            }

            this.OnSuccessfulyDone();
        }

        private void SharkStatistics_SharkHurt(object sender, EventArgs e)
        {
            // Posts one "Hit!" per hurt event.
            this.HudManager.AddMessage("Hit!");
        }

        protected override void OnSuccessfulyDone()
        {
            base.OnSuccessfulyDone();
        }
    }
}
