/*
 * Keeps a list of timed actions (periodic, single, or periodic with random variation) and checks
 * them against a shared timer. Nothing fires on its own: each Frame call reads the timer's frame
 * timestamp as a float and runs every event whose ShouldExecute returns true for it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using SlimEngine;

namespace ZalraLix
{
    public class EventPlanner
    {
        SlimEngine.ITimer timer;
        List<BaseEvent> events = new List<BaseEvent>();

        public EventPlanner(SlimEngine.ITimer baseTimer)
        {
            this.timer = baseTimer;
        }
        public void AddPeriodicEvent(ActionDelegate action, float interval)
        {
            events.Add(new PeriodicEvent(action, interval));
        }
        public void AddSingleEvent(ActionDelegate action, float startTime)
        {
            events.Add(new SingleEvent(action, startTime));
        }
        public void AddRandomizedPeriodicEvent(ActionDelegate action, float interval, float intervalVariation)
        {
            events.Add(new RandomizedPeriodicEvent(action, interval, intervalVariation));
        }
        public delegate void ActionDelegate();
        public void Frame()
        {
            foreach (PeriodicEvent i in events)
            {
                // The same timestamp goes to both the check and the execution, so an event decides
                // and acts on one frame time.
                if (i.ShouldExecute((float)timer.FrameTimestamp))
                {
                    i.Execute((float)timer.FrameTimestamp);
                }
            }
        }
    }



}
