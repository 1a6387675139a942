/*
 * Two Benchmark subclasses that differ only in where OutputResult sends its message.
 * DbgWriteBenchmark writes it to the trace listeners, and MsgBoxBenchmark shows it in a message
 * box. Both prefix the message with name.
 */
using System.Diagnostics;
using SlimDX.Direct3D9;
using System.Windows.Forms;

namespace SlimEngine
{
    public class DbgWriteBenchmark : Benchmark
    {
        public DbgWriteBenchmark(string name, int nrRepetitions)
            : base(name, nrRepetitions)
        { 
        }

        public override void OutputResult(string msg)
        {
            Trace.WriteLine(name + ": " + msg);
        }
    }




    public class MsgBoxBenchmark : Benchmark
    {
        public MsgBoxBenchmark(string name, int nrRep)
            : base(name, nrRep)
        {
        }

        public override void OutputResult(string time)
        {
            using (Form dummyForm = new Form()) // must pass a form to MessageBox to avoid alt-tab issues in fullscreen
            {
                dummyForm.Show();
                // TopMost is set after Show so the owner form sits above other windows before the
                // box appears.
                dummyForm.TopMost = true;
                dummyForm.BringToFront();
                // Blocks the calling thread until the user dismisses the box.
                MessageBox.Show(dummyForm, name + ": " + time);
                dummyForm.Close();
            }
        }
    }
}
