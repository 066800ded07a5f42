/*
 * Base for objects the dolphin triggers with its sonar. During input processing, ActivatedAction
 * runs when Left Shift goes down and the dolphin's active ability is of type Activate. Every
 * instance reacts to the same key press; no distance or target check is made here.
 */
using Assets.Scripts.Scripts;
using System;
using UnityEngine;

namespace Assets.Scripts.Challenges.Puzzles
{
    public abstract class ActivableBase : FixedComponentBase
    {
        public DolphinController DolphinController { get; private set; }

        protected override void InjectDependencies()
        {
            // Throws if no active GameObject named "Dolphin" exists.
            this.DolphinController = GameObject.Find("Dolphin").GetComponent<DolphinController>();
        }

        public bool IsSonarActivationAbilityActive
        {
            get
            {
                return this.DolphinController.AbilityCollection.ActiveAbility.Type ==
                    Common.SonarAbilityType.Activate;
            }
        }

        protected override void ProccessInput()
        {
            // GetKeyDown is true only on the frame the key goes down, so holding Shift triggers
            // once per press.
            if(Input.GetKeyDown(KeyCode.LeftShift) && this.IsSonarActivationAbilityActive)
            {
                this.ActivatedAction();
            }
        }

        private Color colorBackup;
        private Texture textureBackup;

        protected abstract void ActivatedAction();
    }
}
