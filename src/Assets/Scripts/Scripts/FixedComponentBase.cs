/*
 * Base for the game's components that maps Unity callbacks to overridable hooks. Start runs
 * InjectDependencies and then OnCreate. Update runs ProccessInput, and LateUpdate runs OnUpdated.
 * Each FixedUpdate runs OnUpdate, preceded once by OnInit, so subclasses wire events only after
 * their dependencies exist.
 */
using UnityEngine;

namespace Assets.Scripts.Scripts
{
    public class FixedComponentBase : MonoBehaviour
    {
        public bool IsInitialized { get; private set; }

        public bool IsCreated { get; private set; }

        protected virtual void InjectDependencies() { }

        protected virtual void ProccessInput() { }

        protected virtual void OnCreate() { }

        protected virtual void OnInit() { }

        protected virtual void OnUpdate() { }

        protected virtual void OnUpdated() { }

        /// <summary>
        /// Unity calls this once before the component's first FixedUpdate, so OnInit always sees
        /// what InjectDependencies set.
        /// </summary>
        internal void Start()
        {
            this.InjectDependencies();
            this.OnCreate();
            IsCreated = true;
        }

        internal void Update()
        {
            this.ProccessInput();
        }

        internal void FixedUpdate()
        {
            // Deferred to the first fixed step and guarded by the flag, so OnInit runs exactly
            // once.
            if (!this.IsInitialized)
            {
                this.OnInit();
                this.IsInitialized = true;
            }

            this.OnUpdate();
        }

        internal void LateUpdate()
        {
            this.OnUpdated();
        }
    }
}
