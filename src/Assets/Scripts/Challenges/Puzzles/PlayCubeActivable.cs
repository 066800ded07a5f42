/*
 * Sonar-activated cube: each activation pushes its rigidbody upward with a force of 60. On
 * injection it also gets a fresh random Guid Key. DolphinToCube gives the unit direction from the
 * dolphin to the cube.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Challenges.Puzzles
{
    public class PlayCubeActivable : ActivableBase
    {
        public GameObject DolphinGameObject { get; private set; }
        public Guid Key { get; private set; }
        public Rigidbody Rigidbody { get; private set; }

        private Vector3 DolphinToCube
        {
            // Yields a zero vector when the cube and the dolphin share a position.
            get { return (this.transform.position - this.DolphinGameObject.transform.position).normalized; }
        }

        protected override void InjectDependencies()
        {
            base.InjectDependencies();

            this.DolphinGameObject = GameObject.Find("Dolphin");
            this.Rigidbody = this.GetComponent<Rigidbody>();
            this.Key = Guid.NewGuid();
        }

        protected override void ActivatedAction()
        {
            // Uses the default ForceMode.Force, so the resulting velocity change depends on the
            // rigidbody's mass and the physics timestep.
            this.Rigidbody.AddForce(Vector3.up * 60f);
        }
    }
}
