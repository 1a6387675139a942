/*
 * Runs an action once after a delay on a Windows Forms timer. Start creates and starts the timer;
 * its first tick stops it, raises Tick, runs the action, and then disposes the timer.
 */
namespace ZalraLix.UI
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;

    public class OnceTimer : Timer
    {
        private Action action;

        protected OnceTimer(Action action)
        {
            this.action = action;
        }

        protected override void OnTick(EventArgs e)
        {
            base.Stop();
            base.OnTick(e);
            this.action();
            base.Dispose();
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification="Object suppresses itself")]
        public static void Start(int delay, Action action)
        {
            new OnceTimer(action) { Interval = delay }.Start();
        }
    }
}
