/*
 * Tracks a timer that callers drain by hand: SetCount stores the start and remaining time, each
 * CountDown call subtracts fixedDeltaTime times its argument, and Elapsed fires once, on the call
 * that takes the remainder below 0.0001.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Common
{
    public class Countdown
    {
        private float timeLeft;
        private float originalTime;

        public float OriginalTime
        {
            get
            {
                return this.originalTime;
            }
        }

        public float TimeLeft
        {
            get
            {
                return this.timeLeft;
            }
        }

        public bool IsElapsed
        {
            get
            {
                return this.timeLeft < 0.0001;
            }
        }

        /// <summary>
        /// Returns the share of time remaining, so TimeLeft 1 of OriginalTime 4 yields 0.25. It is
        /// 0 when the start was near zero or the remainder is below the threshold.
        /// </summary>
        public float ElapsedFraction
        {
            get
            {
                if (this.originalTime < 0.0001)
                {
                    return 0;
                }

                var fraction = this.TimeLeft / this.OriginalTime;

                return fraction > 0.0001 ? fraction : 0;
            }
        }

        public event EventHandler Elapsed;

        public void SetCount(float count)
        {
            this.originalTime = count;
            this.timeLeft = count;
        }

        public void CountDown(float count)
        {
            // Once expired, further calls only clamp the remainder to 0 and never raise Elapsed
            // again, so SetCount(0) expires without an event.
            if (this.timeLeft < 0.0001)
            {
                this.timeLeft = 0;
                return;
            }

            // Example: SetCount(0.05), fixedDeltaTime 0.02 and argument 1 leave 0.03, then 0.01,
            // then -0.01, and Elapsed fires on the third call.
            this.timeLeft -= Time.fixedDeltaTime * count;

            if (this.timeLeft < 0.0001)
            {
                this.OnElapsed();
            }
        }


        private void OnElapsed()
        {
            if (this.Elapsed != null)
            {
                this.Elapsed(this, new EventArgs());
            }
        }
    }
}
