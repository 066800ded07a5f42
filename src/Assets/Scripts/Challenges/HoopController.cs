/*
 * Detects the player passing through a hoop. Its child hitbox reports trigger entries, and a pass
 * counts when the entering player's velocity is between 5 and 85 degrees from the hoop axis.
 * IsDone holds the result of the latest player entry and can also be reset from outside. A counted
 * pass raises HoopDone with the velocity and angle. IsDownwards chooses the axis direction and the
 * hoop's tint, which is reapplied every update.
 */
using Assets.Scripts.Common;
using Assets.Scripts.Scripts;
using System;
using System.Linq;
using UnityEngine;
using Assets.Scripts.ExtensionMethods;

namespace Assets.Scripts.Challenges
{
    public class HoopController : FixedComponentBase
    {
        public event EventHandler<HoopDoneEventArgs> HoopDone;

        public bool IsDone { get; set; }
        public string Name;
        public bool IsDownwards;

        public Hitbox Hitbox { get; private set; }
        public Transform Transform { get; private set; }
        public MeshRenderer HoopMeshRenderer { get; private set; }

        protected override void InjectDependencies()
        {
            // The hitbox and the mesh are looked up by the child names "HoopHitbox" and
            // "HoopMesh".
            this.Hitbox = this.GetChildComponent<Hitbox>("HoopHitbox");
            this.HoopMeshRenderer = this.GetChildComponent<MeshRenderer>("HoopMesh");
            this.Transform = this.GetComponent<Transform>();
        }

        protected override void OnInit()
        {
            this.Hitbox.TriggerEnter += this.HoopTriggerEntered;
        }

        protected override void OnUpdate()
        {
            // Single() throws unless the renderer has exactly one material.
            var targetMaterial = this.HoopMeshRenderer.materials.Single();
            // Downwards hoops get a yellow-green tint and other hoops violet, both at alpha 0.5.
            targetMaterial.color = this.IsDownwards ? new Color(0.9f, 1f, 0, 0.5f) : new Color(0.5f, 0, 1, 0.5f);
        }

        private void HoopTriggerEntered(object sender, HitboxTriggerEventArgs e)
        {
            // Only objects tagged "Player" that have an attached rigidbody are evaluated.
            if (e.TargetGameObject.tag == "Player" && e.TargetRigidBody != null)
            {
                var velocity = e.TargetRigidBody.velocity;
                // Downwards hoops measure against +up, others against -up.
                var hoopGameDirection = (this.IsDownwards ? this.Transform.up : -this.Transform.up);
                // Vector3.Angle returns 0 to 180 degrees.
                var angle = Vector3.Angle(velocity, hoopGameDirection);

                // Overwritten on every player entry, so a failed pass clears an earlier success.
                // Example: 45 degrees counts, while 3 or 90 degrees does not.
                this.IsDone = angle > 5 && angle < 85;

                if (this.IsDone)
                {
                    this.OnHoopDone(velocity, angle);
                }
            }
        }

        private void OnHoopDone(Vector3 velocity, double angle)
        {
            this.HoopDone.SafeRaise(this, new HoopDoneEventArgs { Velocity = velocity, Angle = angle });
        }
    }
}
