/*
 * Handles a shark's health and stun state. SharkIntelligence's normal and critical hitboxes report
 * trigger contacts. A contact hurts the shark only when it comes from the Player and the dolphin
 * moves at least DamagingVelocity. Each LateUpdate runs ManageStun and then ManageHealth.
 * ManageStun decays the stun and re-stuns while the shockwave sonar hits. ManageHealth switches to
 * Dead once and hands the body to physics. The inspector values MaxHealth and StunDuration are
 * read in Start.
 */
using System;
using Assets.Scripts.Common;
using Assets.Scripts.ExtensionMethods;
using Assets.Scripts.Intelligences;
using Assets.Scripts.Scripts;
using UnityEngine;

namespace Assets.Scripts.Statistics
{
    public class SharkStatisticsManager : FixedComponentBase
    {
        public event EventHandler SharkStunned;
        public event EventHandler SharkKilled;
        public event EventHandler SharkHurt;

        /// <summary>
        /// Minimum speed of the dolphin's rigidbody, compared against the velocity magnitude, for a
        /// hitbox contact to count.
        /// </summary>
        public float DamagingVelocity;

        /// <summary>
        /// Maximum of StunProgress. It drops by 1 per frame, so a value of 120 keeps the shark
        /// stunned for 120 frames after the last shockwave hit.
        /// </summary>
        public float StunDuration;
        
        public float MaxHealth;

        public SharkIntelligence Intelligence { get; private set; }

        public DolphinController DolphinController { get; private set; }

        public Rigidbody SharkRigidbody { get; private set; }

        public bool IsInSonarRange
        {
            get
            {
                RaycastHit sonarHit;
                // Ray from the dolphin's SonarRings along its forward axis. Only the first
                // collider hit decides, so anything in between blocks it, and it must belong to
                // this shark.
                bool isSonarHitting = Physics.Raycast(new Ray(this.DolphinController.SonarRings.transform.position, this.DolphinController.SonarRings.transform.forward), out sonarHit);
                // The hit collider must carry the "Enemy" tag and be attached to this shark's
                // rigidbody, so other sharks do not count. Raycast without a distance has
                // unlimited range.
                return isSonarHitting && sonarHit.collider.gameObject.tag == "Enemy" && sonarHit.collider.attachedRigidbody == this.SharkRigidbody;
            }
        }

        public ActorStatistic Health { get; set; }

        public ActorStatistic StunProgress { get; set; }

        protected override void InjectDependencies()
        {
            Intelligence = GetComponent<SharkIntelligence>();
            this.DolphinController = this.GetGameObjectComponent<DolphinController>("Dolphin");
            this.SharkRigidbody = this.gameObject.GetComponent<Rigidbody>();

            // Value starts at 100 whatever MaxHealth is set to. For example, one critical (65)
            // plus one normal hit (35) takes it from 100 to 0, as do three normal hits.
            this.Health = new ActorStatistic { MaxValue = MaxHealth, MinValue = 0, Value = 100 };
            // Starts empty, so the shark is not stunned until a shockwave hits it.
            this.StunProgress = new ActorStatistic { MaxValue = StunDuration, MinValue = 0, Value = 0 };
        }

        protected override void OnInit()
        {
            this.Intelligence.CriticalHitbox.TriggerEnter += this.OnCriticalHitboxEnter;
            this.Intelligence.NormalHitbox.TriggerEnter += this.OnNormalHitboxEnter;
        }

        private void OnSharkHurt(bool isCritical)
        {
            this.Health.Decrease(isCritical ? 65 : 35);

            if (SharkHurt != null) SharkHurt(this, new EventArgs());
        }

        protected override void OnUpdated()
        {
            this.ManageStun();
            this.ManageHealth();
        }

        private void OnNormalHitboxEnter(object sender, HitboxTriggerEventArgs eventArgs)
        {
            this.TryDamageShark(eventArgs, false);
        }

        private void OnCriticalHitboxEnter(object sender, HitboxTriggerEventArgs eventArgs)
        {
            this.TryDamageShark(eventArgs, true);
        }

        private void ManageHealth()
        {
            // The state is read before it may change, so OnSharkKilled runs only on the frame the
            // shark turns Dead.
            AIStates oldState = Intelligence.StateManager.State;

            if (Health.IsMinimal)
            {
                Intelligence.StateManager.State = AIStates.Dead;
            }

            if (oldState != AIStates.Dead && Intelligence.StateManager.State == AIStates.Dead)
            {
                this.OnSharkKilled();
            }
        }

        private void OnSharkKilled()
        {
            // Turning off isKinematic lets physics move the body, and the navigator stops steering
            // it.
            SharkRigidbody.isKinematic = false;
            Intelligence.Navigator.IsEnabled = false;

            if (SharkKilled != null) SharkKilled(this, new EventArgs());
        }

        private void ManageStun()
        {
            // Once stun runs out, a Stunned shark always returns to Patroling, not to the state it
            // had before the stun.
            if (!StunProgress.IsMinimal)
            {
                StunProgress.Decrease(1f);
            }
            else
            {
                if (Intelligence.StateManager.State == AIStates.Stunned)
                {
                    Intelligence.StateManager.State = AIStates.Patroling;
                }
            }

            // Reapplied every frame while the shockwave sonar is active and hits this living
            // shark, which keeps StunProgress full.
            if (Intelligence.StateManager.State != AIStates.Dead && DolphinController.AbilityCollection.ActiveAbility.Type == SonarAbilityType.ShockWave && DolphinController.IsSonarActive && IsInSonarRange)
            {
                OnSharkStunned();
            }
        }

        private void OnSharkStunned()
        {
            Intelligence.StateManager.State = AIStates.Stunned;
            StunProgress.Replenish();

            if (SharkStunned != null) SharkStunned(this, new EventArgs());
        }

        private void TryDamageShark(HitboxTriggerEventArgs eventArgs, bool isCritical)
        {
            // The dolphin's own speed is used, not the speed relative to the shark.
            bool collidedWithPlayer = eventArgs.TargetGameObject.tag == "Player";
            float velocity = DolphinController.RigidBody.velocity.magnitude;
            bool isVelocityOverThreshold = velocity >= DamagingVelocity;
            if (collidedWithPlayer && isVelocityOverThreshold)
            {
                this.OnSharkHurt(isCritical);
            }
        }
    }
}
