/*
 * Counts down by frame time when ticked and raises OnTimerDepleted when it reaches zero,
 * restarting from the full duration if repeat was requested.
 */
using UnityEngine;
using Zenject;

namespace Torrotec.Framework.Utilities
{
    public class Timer : ITickable
    {
        public event TimerDepleted OnTimerDepleted;

        private bool repeat;
        private float time;
        private float remaining;
        private bool isRunning;

        public void Start(float time, bool repeat = false)
        {
            this.time = time;
            this.remaining = time;
            this.repeat = repeat;
            this.isRunning = true;
        }

        public void Tick()
        {
            if (!this.isRunning)
            {
                return;
            }

            remaining -= UnityEngine.Time.deltaTime;

            // Overshoot is not carried over: with time 1 and 0.3-second frames, remaining goes
            // 0.7, 0.4, 0.1, -0.2, so the event fires after 1.2 seconds.
            if (remaining <= 0)
            {
                isRunning = false;

                if (this.OnTimerDepleted != null)
                {
                    this.OnTimerDepleted();
                }

                if (repeat)
                {
                    Start(time, true);
                }
            }
        }
    }
}
