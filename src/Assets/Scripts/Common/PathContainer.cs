using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Common
{
    /// <summary>
    /// Waypoint route for the AIs; NextWaipoint wraps from the last waypoint to the first, so a
    /// route loops forever.
    /// </summary>
    public class PathContainer
    {
        private int currentIndex;

        public PathContainer()
        {
            this.Waipoints = new List<Vector3>();
        }

        public List<Vector3> Waipoints { get; private set; }

        public Vector3 CurrentWaypoint
        {
            get { return this.Waipoints[this.currentIndex]; }
        }

        public void NextWaipoint()
        {
            this.currentIndex = (this.currentIndex + 1) % this.Waipoints.Count;
        }
    }
}
