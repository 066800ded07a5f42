/*
 * Bounded float statistic with a default range of 0 to 100. Every assignment is clamped to
 * [MinValue, MaxValue] and raises Changed. Increased or Decreased is raised only when the stored
 * value actually moved. Decrease, Increase and Replenish all go through the Value setter, so
 * clamping and events apply to them as well. Fraction gives the position within the range.
 */
using System;
using System.Linq;
using UnityEngine;
using Assets.Scripts.ExtensionMethods;

namespace Assets.Scripts.Common
{
    public class ActorStatisticEventArgs : EventArgs
    {
        public float OldValue { get; set; }
        public float NewValue { get; set; }
    }

    public class ActorStatistic
    {
        /// <summary>
        /// Starts at 0. A MinValue raised later is not applied until the next assignment.
        /// </summary>
        private float _value;

        public ActorStatistic()
        {
            this.MaxValue = 100;
            this.MinValue = 0;
        }

        public event EventHandler<ActorStatisticEventArgs> Decreased;
        public event EventHandler<ActorStatisticEventArgs> Increased;
        public event EventHandler<ActorStatisticEventArgs> Changed;

        public float MaxValue { get; set; }
        public float MinValue { get; set; }
        public float Value
        {
            get { return this._value; }
            set
            {
                var oldValue = this._value;
                // With range 0..100, 130 stores 100 and -5 stores 0. If MinValue exceeds MaxValue,
                // the outer Math.Max wins and MinValue is stored.
                this._value = Math.Max(Math.Min(value, this.MaxValue), this.MinValue);
                // Raised even when clamping leaves the value unchanged. For example, setting 120
                // while at 100 raises only Changed, with old and new both 100.
                this.OnStatisticChange(oldValue, this._value);
            }
        }

        /// <summary>
        /// Exact float equality holds after clamping to the maximum, because the setter stores
        /// MaxValue itself.
        /// </summary>
        public bool IsMaximal { get { return this.MaxValue == this.Value; } }
        public bool IsMinimal { get { return this.MinValue == this.Value; } }

        public float Fraction 
        { 
            get 
            {
                var denominator = this.MaxValue - this.MinValue;
                // A range narrower than 0.0001, including an inverted one, yields 0 instead of
                // dividing.
                if (denominator < 0.0001)
	            {
		            return 0f;
	            }

                // The value is offset by MinValue: e.g. 50 of 0..100 gives 0.5, 75 of 50..100 too.
                var result = (this._value - this.MinValue) / denominator;

                // Results below 0.0001, including negatives from a value under a later-raised
                // MinValue, snap to 0. Results above 1 are not capped.
                return result < 0.0001 ? 0 : result;
            } 
        }

        /// <summary>
        /// A negative argument raises the value, still clamped.
        /// </summary>
        public void Decrease(float val)
        {
            this.Value = this.Value - val;
        }

        public void Increase(float val)
        {
            this.Value = this.Value + val;
        }

        public void Replenish()
        {
            this.Value = this.MaxValue;
        }

        private void OnStatisticChange(float oldValue, float newValue)
        {
            var eventArgs = new ActorStatisticEventArgs { OldValue = oldValue, NewValue = newValue };
            
            this.Changed.SafeRaise(this, eventArgs);

            if (newValue > oldValue)
            {
                this.Increased.SafeRaise(this, eventArgs);
            }
            else if (newValue < oldValue)
            {
                this.Decreased.SafeRaise(this, eventArgs);
            }
        }
    }
}
