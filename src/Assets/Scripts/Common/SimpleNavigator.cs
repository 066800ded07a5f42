/*
 * Steers a transform toward Destination in fixed steps: each OnUpdate turns it by at most
 * AngularSpeed degrees and moves it Speed units, and neither step is scaled by time. Distances and
 * directions are measured from ReferencePoint when it is set, yet the object's own transform is
 * what moves. Motion stops once it is within Speed of the target.
 */
using Assets.Scripts.Scripts;
using UnityEngine;

namespace Assets.Scripts.Common
{
    public class SimpleNavigator : FixedComponentBase
    {
        public Transform ReferencePoint;
        public float Speed;
        public float AngularSpeed;
        private float Epsilon = 0.02f;

        public Vector3 Destination { get; set; }
        public bool IsEnabled { get; set; }
        public Vector3 ReferencePosition 
        { 
            get
            {
                return ReferencePoint == null ? transform.position : ReferencePoint.position;
            }
        }

        public Vector3 DirectionToTarget
        {
            get 
            {
                return (Destination - ReferencePosition).normalized;
            }
        }

        public float AngleToTarget
        {
            get
            {
                return Vector3.Angle(DirectionToTarget, transform.forward);
            }
        }

        public bool IsFacingCloseToTarget
        {
            get
            {
                // Also true when the target lies almost directly behind, within AngularSpeed of
                // 180 degrees. OnUpdate then snaps straight onto the target instead of turning
                // gradually.
                return AngleToTarget < AngularSpeed || 180.0f - AngleToTarget < AngularSpeed;
            }
        }

        public bool IsFacingTarget
        {
            get
            {
                return this.AngleToTarget < Epsilon;
            }
        }

        public bool IsCloseToDestination
        {
            get
            {
                return (Destination - ReferencePosition).magnitude < Speed;
            }
        }

        public bool IsAtDestination
        {
            get
            {
                return (Destination - ReferencePosition).magnitude == 0f;
            }
        }

        public bool LockRotation { get; set; }

        protected override void OnInit()
        {
            IsEnabled = true;
        }

        protected override void OnUpdate()
        {
            if (this.IsAtDestination || !this.IsEnabled)
            {
                return;
            }

            if (!this.IsFacingCloseToTarget && !LockRotation)
            {
                Quaternion desiredRotation = Quaternion.LookRotation(this.DirectionToTarget, Vector3.up);
                this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, desiredRotation, this.AngularSpeed);
            }
            else if (!this.IsCloseToDestination && !LockRotation)
            {
                // Reached when already facing roughly toward or away from the target: the rest of
                // the turn happens in one step. It is skipped once within Speed of the goal.
                this.transform.rotation = Quaternion.LookRotation(this.DirectionToTarget, Vector3.up);
            }

            // Moves along the direction to the target, not transform.forward, so it advances even
            // while still turning or with LockRotation set. Example: Speed 0.5 at distance 1.2
            // moves to 0.7, then 0.2, then stops short.
            if (!this.IsCloseToDestination)
            {
                this.transform.position += this.DirectionToTarget * this.Speed;
            }
        }
    }
}
