/*
 * Creates timers through the Zenject container, so their injections apply, and ticks every timer
 * it has created each time it is ticked itself; timers stay in the list for the factory's
 * lifetime.
 */
using System.Collections.Generic;
using Zenject;

namespace Torrotec.Framework.Utilities
{
    public class TimerFactory : ITickable
    {
        private DiContainer container;
        private List<Timer> timers = new List<Timer>();

        [Inject]
        public TimerFactory(DiContainer container)
        {
            this.container = container;
        }

        public Timer Create()
        {
            Timer timer = this.container.Instantiate<Timer>();
            timers.Add(timer);

            return timer;
        }

        public void Tick()
        {
            for (int i = 0; i < timers.Count; i++)
            {
                timers[i].Tick();
            }
        }
    }
}
