/*
 * Reports changes to a freely assigned State: UpdateStates compares State with the last reported
 * value, raises StateChange once with the old and new values if they differ, then raises InState
 * on every call. Assignments between two calls collapse, so Patroling to Chasing and back to
 * Patroling reports nothing.
 */
using System;

namespace Assets.Scripts.Common
{
    public class StateChangeEventArgs : EventArgs
    {
        public AIStates OldState { get; set; }
        public AIStates NewState { get; set; }
    }

    public class InStateEventArgs : EventArgs
    {
        public AIStates CurrentState { get; set; }
    }

    public class SimpleStateManager
    {
        public event EventHandler<StateChangeEventArgs> StateChange;
        public event EventHandler<InStateEventArgs> InState;
        public AIStates State { get; set; }
        private AIStates oldState;

        public SimpleStateManager()
        {
            // Both start as Idle, so the first UpdateStates raises no StateChange.
            this.State = AIStates.Idle;
            this.oldState = AIStates.Idle;
        }

        public void UpdateStates()
        {
            if (oldState != this.State)
            {
                var reportedState = this.State;
                OnStateChange();
                // Recorded as the state that was reported, so a handler that assigns State again
                // triggers a second change on the next call.
                oldState = reportedState;
            }

            OnInState();
        }

        private void OnInState()
        {
            if (this.InState != null)
            {
                // CurrentState is read after any StateChange handler has run, so it reflects
                // reassignments made there.
                this.InState(this, new InStateEventArgs() { CurrentState = this.State });
            }
        }

        private void OnStateChange()
        {
            if (this.StateChange != null)
            {
                this.StateChange(this, new StateChangeEventArgs() { NewState = this.State, OldState = this.oldState });
            }
        }
    }
}
