/*
 * Base for AI agents. InjectDependencies creates a path and a state manager and takes the
 * SimpleNavigator on the same object. OnInit then copies waypoint positions into the path and
 * heads for the first one. Overrides call these base methods before their own steps.
 */
using System.Linq;
using Assets.Scripts.Common;
using Assets.Scripts.Scripts;
using UnityEngine;

namespace Assets.Scripts.Intelligences
{
    public abstract class IntelligenceBase : FixedComponentBase
    {
        public FieldOfView FieldOfView { get; set; }
        public PathContainer PathContainer { get; private set; }
        public SimpleStateManager StateManager { get; private set; }
        public SimpleNavigator Navigator { get; private set; }
        public Transform[] waypoints;

        public Vector3 CurrentPosition
        {
            get
            {
                return this.transform.position;
            }
        }

        protected override void InjectDependencies()
        {
            this.PathContainer = new PathContainer();
            this.StateManager = new SimpleStateManager();
            this.Navigator = this.GetComponent<SimpleNavigator>();
        }
        
        protected override void OnInit()
        {
            // Positions are copied at init, so moving a waypoint later does not change the path.
            // An empty array makes First throw.
            foreach (var transform in waypoints)
            {
                this.PathContainer.Waipoints.Add(transform.position);
            }

            Navigator.Destination = waypoints.First().position;
        }
    }
}
