using UnityEngine;

namespace Player
{
    /// <summary>
    /// The scene's camera rig: keeps the camera a little behind and above its target.
    /// </summary>
    public class CameraFollow : MonoBehaviour
    {
        public Transform Target;

        private void LateUpdate()
        {
            this.transform.position = this.Target.position - this.Target.forward * 4f + Vector3.up * 0.5f;
            this.transform.rotation = this.Target.rotation;
        }
    }
}
