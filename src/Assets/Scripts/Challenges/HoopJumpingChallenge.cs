/*
 * Two-hoop jump challenge: a downwards first hoop and an upwards paired hoop, placed at the given
 * transforms and hidden until activation. A counted pass through the first hoop sets its IsDone
 * and prompts the player. A pass through the paired hoop while FirstHoop.IsDone is still set
 * completes the challenge. While the challenge is active, every DolphinSubmerged event clears
 * FirstHoop.IsDone. Both passes must therefore happen with no such event in between.
 */
using Assets.Scripts.Common;
using Assets.Scripts.Rendering;
using UnityEngine;
using Assets.Scripts.ExtensionMethods;

namespace Assets.Scripts.Challenges
{
    public class HoopJumpingChallenge : ChallengeBase
    {
        public Transform FirstHoopLocation;
        public Transform SecondHoopLocation;

        public HoopController FirstHoop { get; private set; }
        public HoopController PairedHoop { get; private set; }
        public GameObject FirstHoopGameObject { get; private set; }
        public GameObject PairedHoopGameObject { get; private set; }

        protected override void InjectDependencies()
        {
            base.InjectDependencies();

            this.FirstHoop = this.CreateHoopInstance();
            this.PairedHoop = this.CreateHoopInstance();

            this.FirstHoopGameObject = this.FirstHoop.gameObject;
            this.PairedHoopGameObject = this.PairedHoop.gameObject;
        }

        protected override void OnInit()
        {
            // A missing location transform leaves the hoop at the world origin.
            this.FirstHoop.Transform.position = this.FirstHoopLocation != null ? this.FirstHoopLocation.position : new Vector3();
            // The first hoop counts motion along its +up axis, and the paired (violet) hoop along
            // -up.
            this.FirstHoop.IsDownwards = true;
            this.PairedHoop.Transform.position = this.SecondHoopLocation != null ? this.SecondHoopLocation.position : new Vector3();
            this.PairedHoop.IsDownwards = false;

            this.FirstHoop.HoopDone += this.FirstHoopDone;
            this.PairedHoop.HoopDone += this.PairedHoopDone;

            // DolphinController is filled by the base InjectDependencies, which runs before OnInit
            // uses it here.
            this.DolphinController.EnviromentManager.DolphinSubmerged += this.DolphinSubmerged;

            this.FirstHoopGameObject.SetActive(false);
            this.PairedHoopGameObject.SetActive(false);
        }

        protected override void OnActivated()
        {
            this.FirstHoopGameObject.SetActive(true);
            this.PairedHoopGameObject.SetActive(true);
            base.OnActivated();
        }

        protected override void OnSuccessfulyDone()
        {
            this.FirstHoopGameObject.SetActive(false);
            this.PairedHoopGameObject.SetActive(false);
            base.OnSuccessfulyDone();
        }


        private void PairedHoopDone(object sender, HoopDoneEventArgs e)
        {
            if (this.IsSuccessfullyDone || !this.IsActive)
            {
                return;
            }

            // FirstHoop.IsDone is the only record of the first pass. HoopController also clears it
            // whenever the player enters the first hoop at an angle that doesn't count.
            if (this.FirstHoop.IsDone && !this.IsSuccessfullyDone)
            {
                this.OnSuccessfulyDone();
            }
        }

        private void DolphinSubmerged(object sender, DolphinSubmergedEventArgs e)
        {
            if (this.IsSuccessfullyDone || !this.IsActive)
            {
                return;
            }

            // Resets the sequence, so the next paired-hoop pass won't complete the challenge until
            // the first hoop is passed again.
            this.FirstHoop.IsDone = false;
        }

        private void FirstHoopDone(object sender, HoopDoneEventArgs e)
        {
            if (this.IsSuccessfullyDone || !this.IsActive)
            {
                return;
            }

            this.HudManager.AddMessage("Now, try to land within the violet hoop.");
        }
    }
}
