/*
 * A shark that patrols waypoints, chases the dolphin once it is in the vision cone or closer than
 * ChaseCriticalDistance, and bites while the dolphin is in its mouth hitbox, taking 10 health
 * every AttackDelay seconds. OnUpdate settles the state in a fixed order each call, with the mouth
 * check overriding chase or patrol. Hitbox events keep the mouth flag current. Stunned and Dead
 * freeze it.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common;
using Assets.Scripts.ExtensionMethods;
using Assets.Scripts.Statistics;
using UnityEngine;

namespace Assets.Scripts.Intelligences
{
    public class SharkIntelligence : IntelligenceBase
    {
        private float nextDamageEvent;

        public float ChaseCriticalDistance = 7;
        public float AttackDelay = .5f;

        private bool followDolphin = true;

        public bool FollowDolphin
        {
            get
            {
                return this.followDolphin;
            }
            set
            {
                this.followDolphin = value;
                // Every assignment, even of the same value, resets the state to Patroling.
                this.OnFollowDolphinChanged();
            }
        }
        public bool IsDolphinInMouthArea { get; private set; }
        public float DistanceToDolphin
        {
            get
            {
                return (DolphinPosition() - this.transform.position).magnitude;
            }
        }

        public List<Hitbox> HitBoxes { get; private set; }
        public Hitbox MouthHitbox { get; private set; }
        public Hitbox CriticalHitbox { get; private set; }
        public Hitbox NormalHitbox { get; private set; }
        public GameObject DolphinObject { get; private set; }
        public DolphinStatisticsManager DolphinStatisticsManager { get; private set; }

        protected override void InjectDependencies()
        {
            base.InjectDependencies();

            this.HitBoxes = GetComponentsInChildren<Hitbox>().ToList();
            // Critical and Normal must exist, because First throws without them. The dolphin is
            // found by the object name Dolphin.
            this.MouthHitbox = this.HitBoxes.FirstOrDefault(hb => hb.Name == "Mouth");
            this.CriticalHitbox = this.HitBoxes.First(hb => hb.Name == "Critical");
            this.NormalHitbox = this.HitBoxes.First(hb => hb.Name == "Normal");
            this.DolphinObject = GameObject.Find("Dolphin");
            this.DolphinStatisticsManager = DolphinObject.GetComponent<DolphinStatisticsManager>();
        }

        protected override void OnInit()
        {
            base.OnInit();

            this.MouthHitbox.TriggerEnter += this.OnHitboxEnter;
            this.MouthHitbox.TriggerExit += this.OnHitboxExit;

            // A cone of 140 by 50 degrees, so 70 degrees to each side and 25 up or down, reaching
            // 30 units.
            this.FieldOfView = new FieldOfView
            {
                Distance = 30,
                HorizontalAngle = 140,
                VerticalAngle = 50
            };
        }

        protected override void OnUpdate()
        {
            if (StateManager.State == AIStates.Stunned || StateManager.State == AIStates.Dead)
            {
                return;
            }

            // Waypoints advance only while patrolling. After losing the dolphin, the shark first
            // travels on to its last known position, and then the route continues.
            if (Navigator.IsCloseToDestination && StateManager.State == AIStates.Patroling)
            {
                this.PathContainer.NextWaipoint();
                Navigator.Destination = this.PathContainer.CurrentWaypoint;
                StateManager.State = AIStates.Patroling;
            }

            if (!FollowDolphin)
            {
                StateManager.State = AIStates.Patroling;
                return;
            }

            // Promotes only Patroling to Chasing, so an ongoing attack is kept. Losing sight
            // resets to Patroling, though the mouth check below can still turn that into
            // Attacking.
            if (FollowDolphin && IsDolphinNear())
            {
                if (this.StateManager.State == AIStates.Patroling)
                {
                    this.StateManager.State = AIStates.Chasing;
                }
            }
            else
            {
                this.StateManager.State = AIStates.Patroling;
            }

            if (IsDolphinInMouthArea)
            {
                StateManager.State = AIStates.Attacking;
            }
            else if (this.StateManager.State == AIStates.Attacking)
            {
                this.StateManager.State = AIStates.Chasing;
            }

            if (StateManager.State == AIStates.Chasing)
            {
                Navigator.Destination = DolphinPosition();
            }

            // Bites at most once per AttackDelay. Because nextDamageEvent keeps being pushed ahead
            // while not attacking, the first bite lands about AttackDelay after the attack starts:
            // with 0.5, an attack from t=10 bites near 10.5, then 11.0, and so on.
            if (this.StateManager.State == AIStates.Attacking && IsTimeToAttack())
            {
                this.nextDamageEvent = Time.time + AttackDelay;
                DamagePhin();
            }

            if (StateManager.State != AIStates.Attacking)
            {
                Navigator.LockRotation = false;
                this.nextDamageEvent = Time.time + AttackDelay;
            }
            else
            {
                // While attacking, the navigator stops turning but keeps closing on the dolphin
                // until it is within its Speed.
                Navigator.LockRotation = true;
                Navigator.Destination = DolphinPosition();
            }
        }

        private void DamagePhin()
        {
            this.DolphinStatisticsManager.Health.Decrease(10);
        }

        private bool IsTimeToAttack()
        {
            return Time.time >= nextDamageEvent;
        }

        private Vector3 DolphinPosition()
        {
            return this.DolphinObject.transform.position;
        }

        /// <summary>
        /// Unity calls this each physics step for every collider in trigger contact with this
        /// object. It forces Attacking regardless of what that collider is, and OnUpdate then
        /// re-evaluates the state.
        /// </summary>
        private void OnTriggerStay(Collider target)
        {
            if (this.StateManager.State == AIStates.Dead || this.StateManager.State == AIStates.Stunned)
            {
                return;
            }
            this.StateManager.State = AIStates.Attacking;
        }

        public void OnHitboxEnter(object sender, HitboxTriggerEventArgs args)
        {
            // Only a Player-tagged object on the Mouth hitbox changes the flag; any other trigger
            // leaves it as it was.
            this.IsDolphinInMouthArea = args.TargetGameObject.tag == "Player"
                && args.HitboxName == "Mouth" ? true : this.IsDolphinInMouthArea;
        }

        public void OnHitboxExit(object sender, HitboxTriggerEventArgs args)
        {
            this.IsDolphinInMouthArea = args.TargetGameObject.tag == "Player"
                                        && args.HitboxName == "Mouth" ? false : this.IsDolphinInMouthArea;
        }

        private bool IsDolphinNear()
        {
            // The distance test ignores facing, so a dolphin within ChaseCriticalDistance counts
            // even behind the shark. The cone test also draws its debug lines.
            return FieldOfView.IsInside(this.transform, DolphinPosition()) || this.ChaseCriticalDistance > this.DistanceToDolphin;
        }

        private void OnFollowDolphinChanged()
        {
            this.StateManager.State = AIStates.Patroling;
        }
    }
}
