/*
 * Keeps a per-frame busy flag that BusyForOneFrame sets and FrameEnd clears, so a busy mark lasts
 * only until the current frame ends.
 */
using System.Runtime;

namespace SlimEngine.Performance
{
    public class PerformanceManager
    {
        bool busy;
        private void PauseGC()
        {

            // LowLatency asks the runtime to avoid full blocking collections while it is set.
            GCSettings.LatencyMode = GCLatencyMode.LowLatency;

        }

        private void ContinueGC()

            {

                GCSettings.LatencyMode = GCLatencyMode.Interactive;

            }
        public PerformanceManager()
        {

        }


        public void BusyForOneFrame()
        {
            if (busy == false)
            {
                this.busy = true;
            }
        }

        public void FrameEnd()
        {
           busy = false;
        }



    }
}
