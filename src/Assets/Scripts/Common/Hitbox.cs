/*
 * Turns Unity's trigger callbacks on this GameObject into TriggerEnter and TriggerExit events.
 * Each event carries the hitbox Name, the other collider, its GameObject and its attached
 * rigidbody. HoopController and PuzzleManager react to these events.
 */
using Assets.Scripts.ExtensionMethods;
using Assets.Scripts.Scripts;
using System;
using UnityEngine;

namespace Assets.Scripts.Common
{
    public class HitboxTriggerEventArgs : EventArgs
    {
        public string HitboxName { get; set; }
        public Collider TargetCollider { get; set; }
        public GameObject TargetGameObject { get; set; }
        public Rigidbody TargetRigidBody { get; set; }

    }

    public class Hitbox : FixedComponentBase
    {
        public string Name;

        public event EventHandler<HitboxTriggerEventArgs> TriggerEnter;
        public event EventHandler<HitboxTriggerEventArgs> TriggerExit;

        public Collider Collider { get; private set; }

        protected override void InjectDependencies()
        {
            this.Collider = this.GetComponent<Collider>();
        }

        /// <summary>
        /// Unity calls this by name even though it is private, when a collider enters this trigger.
        /// </summary>
        private void OnTriggerEnter(Collider target)
        {
            // TargetRigidBody is null when the other collider has no attached rigidbody;
            // HoopController checks for that.
            this.TriggerEnter.SafeRaise(this, new HitboxTriggerEventArgs
            {
                HitboxName = this.Name,
                TargetCollider = target,
                TargetGameObject = target.gameObject,
                TargetRigidBody = target.attachedRigidbody
            });
               
        }

        private void OnTriggerExit(Collider target)
        {
            this.TriggerExit.SafeRaise(this, new HitboxTriggerEventArgs
            {
                HitboxName = this.Name,
                TargetCollider = target,
                TargetGameObject = target.gameObject,
                TargetRigidBody = target.attachedRigidbody
            });
        }
    }
}
