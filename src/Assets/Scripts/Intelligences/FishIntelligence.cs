/*
 * A patrolling fish group. On init it spawns fishNomCount SalmonModel copies as children, and each
 * update sends it to the next waypoint once it is within the navigator's Speed of the current one.
 */
using System;
using Assets.Scripts.Common;
using Assets.Scripts.ExtensionMethods;
using UnityEngine;

namespace Assets.Scripts.Intelligences
{
    public class FishIntelligence : IntelligenceBase
    {
        public GameObject SalmonModel;
        public int fishNomCount = 3;

        protected override void OnInit()
        {
            base.OnInit();

            for (var i = 0; i < fishNomCount; ++i)
            {
                // Offsets are random within plus or minus 1 per axis, and parenting makes the
                // copies follow this object.
                var salmon = Instantiate(SalmonModel, ChooseSalmonPosition(), Quaternion.identity) as GameObject;
                salmon.transform.parent = this.transform;
            }
        }

        protected override void OnUpdate()
        {
            if (this.Navigator.IsCloseToDestination)
            {
                this.StateManager.State = AIStates.Idle;
            }
            else
            {
                this.StateManager.State = AIStates.Patroling;     
            }

            // Idle never survives the call: reaching a waypoint picks the next one and sets
            // Patroling again, so State is Patroling whenever OnUpdate returns.
            if (this.StateManager.State == AIStates.Idle)
            {
                this.PathContainer.NextWaipoint();
                this.Navigator.Destination = this.PathContainer.CurrentWaypoint;
                this.StateManager.State = AIStates.Patroling;
            }
        }

        private Vector3 ChooseSalmonPosition()
        {
            var d = 1f;
            var vector = new Vector3();
            vector.x = UnityEngine.Random.Range(-d, d);
            vector.y = UnityEngine.Random.Range(-d, d);
            vector.z = UnityEngine.Random.Range(-d, d);

            return this.transform.position + vector;
        }
    }
}
