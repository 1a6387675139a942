/*
 * Frame timing holder reached through a public static instance. Every start, stop and print method
 * has an empty body, so calls to them change no state and print nothing. The nested Frame type
 * stores start and end times and a dictionary of named timings, and computes its own duration.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using System.Timers;
using System.Windows.Forms;
using SlimEngine;

namespace ZalraLix
{
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
    [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    public class FrameBenchmark
    {
        private GlobalTimer pfc;
        private Frame currentFrame;
        private double measurementStart;

        private List<Frame> frames = new List<Frame>();

        [SuppressMessage("Microsoft.Usage", "CA2211:NonConstantFieldsShouldNotBeVisible")]
        public static FrameBenchmark instance = new FrameBenchmark();


        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public void OnStartNewFrame()
        {
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        protected void StopTask()
        {
        }

        string currentTask = string.Empty;
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "taskname")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public void OnStartTask(string taskname)
        {
        }

        public void Stop()
        {
        }


        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public void PrintResults()
        {
        }

        public class Frame
        {
            public double StartTime, EndTime;

            public Dictionary<string, double> Timings = new Dictionary<string, double>();

            /// <summary>
            /// For example, StartTime 1.000 and EndTime 1.016 give 0.016, in whatever unit the
            /// times use.
            /// </summary>
            public double Duration
            {
                get { return EndTime - StartTime; }
            }
        }
    }
}
