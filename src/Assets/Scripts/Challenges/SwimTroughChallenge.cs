/*
 * Challenge with one exit hoop that copies the rotation, position and scale of
 * PassageHoopTransform. The first counted pass while the challenge is active completes it. The
 * hoop stays hidden until OnActivated and is hidden again on success. EscapeSharkChellange and
 * LastChallenge build on it.
 */
using Assets.Scripts.Common;
using UnityEngine;

namespace Assets.Scripts.Challenges
{
    public class SwimTroughChallenge : ChallengeBase
    {
        public Transform PassageHoopTransform;

        public HoopController ExitHoop { get; private set; }
        public GameObject ExitHoopGameObject { get; private set; }

        protected override void InjectDependencies()
        {
            base.InjectDependencies();
            // Created during injection so the hoop exists before OnInit places it.
            this.ExitHoop = this.CreateHoopInstance();
            this.ExitHoopGameObject = this.ExitHoop.gameObject;
        }

        protected override void OnInit()
        {
            this.ExitHoopGameObject.SetActive(false);
            // False means passes are measured along the hoop's -up axis.
            this.ExitHoop.IsDownwards = false;
            this.ExitHoop.Transform.rotation = this.PassageHoopTransform.rotation;
            this.ExitHoop.Transform.position = this.PassageHoopTransform.position;
            this.ExitHoop.Transform.localScale = this.PassageHoopTransform.localScale;
            this.ExitHoop.HoopDone += this.PassageHoop_HoopDone;
        }

        protected override void OnActivated()
        {
            this.ExitHoopGameObject.SetActive(true);
            base.OnActivated();
        }

        protected override void OnSuccessfulyDone()
        {
            this.ExitHoopGameObject.SetActive(false);
            base.OnSuccessfulyDone();
        }

        private void PassageHoop_HoopDone(object sender, HoopDoneEventArgs e)
        {
            // Passes before activation or after success are ignored.
            if (this.IsSuccessfullyDone || !this.IsActive)
            {
                return;
            }

            this.OnSuccessfulyDone();
        }
    }
}
