/*
 * Velocity and degrees off the hoop axis for a counted pass.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Challenges
{
    public class HoopDoneEventArgs : EventArgs
    {
        public Vector3 Velocity { get; set; }

        public double Angle { get; set; }
    }
}
