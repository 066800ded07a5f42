/*
 * Swim-through challenge that also tracks an assigned shark. On success it hides the exit hoop,
 * shows the success message, clears messages and stops the shark following the dolphin, then runs
 * the inherited success handling.
 */
using Assets.Scripts.Intelligences;
using System;
using UnityEngine;
using Assets.Scripts.ExtensionMethods;

namespace Assets.Scripts.Challenges
{
    public class EscapeSharkChellange : SwimTroughChallenge
    {
        public GameObject SharkObject;
        public SharkIntelligence Shark { get; private set; }

        protected override void InjectDependencies()
        {
            base.InjectDependencies();

            // SharkObject must be set in the inspector; without it, dependency injection throws.
            if (this.SharkObject != null)
	        {
                this.Shark = this.SharkObject.GetComponent<SharkIntelligence>();
	        }
            else
	        {
		        throw new Exception("Assign a shark!");
	        }
        }

        protected override void OnSuccessfulyDone()
        {
            this.ExitHoopGameObject.SetActive(false);
            this.HudManager.ShowImportantMessage(this.SuccessMesssage);
            this.HudManager.ClearMessages();
            this.Shark.FollowDolphin = false;
            base.OnSuccessfulyDone();
        }
    }
}
