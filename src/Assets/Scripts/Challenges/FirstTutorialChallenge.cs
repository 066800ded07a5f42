/*
 * Tutorial challenge with one hoop placed and rotated like PassageHoopTransform and hidden until
 * activation. A counted pass through the hoop completes the challenge only if the dolphin's speed
 * is above 16. A slower pass posts the measured speed to the HUD instead.
 */
using Assets.Scripts.Common;
using UnityEngine;
using Assets.Scripts.ExtensionMethods;

namespace Assets.Scripts.Challenges
{
    public class FirstTutorialChallenge : ChallengeBase
    {
        public Transform PassageHoopTransform;

        public HoopController PassageHoop { get; private set; }
        public GameObject PassageHoopGameObject { get; private set; }

        protected override void InjectDependencies()
        {
            base.InjectDependencies();
            // Created during injection so the hoop exists when OnInit positions it.
            this.PassageHoop = this.CreateHoopInstance();
            this.PassageHoopGameObject = this.PassageHoop.gameObject;
        }

        protected override void OnInit()
        {
            // False makes the hoop count movement along its negative up axis (see HoopController).
            this.PassageHoop.IsDownwards = false;
            this.PassageHoop.Transform.rotation = this.PassageHoopTransform.rotation;
            this.PassageHoop.Transform.position = this.PassageHoopTransform.position;
            this.PassageHoop.HoopDone += this.PassageHoop_HoopDone;
            this.PassageHoopGameObject.SetActive(false);
        }

        protected override void OnActivated()
        {
            this.PassageHoopGameObject.SetActive(true);
            base.OnActivated();
        }

        protected override void OnSuccessfulyDone()
        {
            this.PassageHoopGameObject.SetActive(false);
            HudManager.ClearMessages();
            base.OnSuccessfulyDone();
        }

        private void PassageHoop_HoopDone(object sender, HoopDoneEventArgs e)
        {
            // Ignores passes before activation and after success.
            if (this.IsSuccessfullyDone || !this.IsActive)
            {
                return;
            }

            // Strict comparison: a speed of 20 succeeds, while exactly 16 posts the retry message.
            // The event itself only fires for passes between 5 and 85 degrees off the hoop axis.
            if (e.Velocity.magnitude > 16)
            {
                this.OnSuccessfulyDone();
            }
            else
            {
                // The shown speed is the one that was tested.
                this.HudManager.AddMessage(string.Format("Your speed is {0}. Try harder!", e.Velocity.magnitude));
            }

        }
    }
}
