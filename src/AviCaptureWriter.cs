/*
 * Hands captured frames to a worker thread that writes them through the wrapped item, so the
 * caller does not wait for each write. QueueFrame starts the thread on first use, blocks while the
 * shared queue is full, enqueues the frame and reports the worker's state. The worker loop in
 * CaptureSettings consumes frames until a null arrives or a write fails. Failure state (wasok, ex)
 * is shared between the threads through volatile fields, and Close enqueues the null that ends the
 * worker, then polls until the queue drains.
 */
using System;
using System.Threading;
using AviFile;
using PyroSoundLib;
using System.Windows.Forms;
using System.Diagnostics.Contracts;
using ZalraLix;

//Implementation for AviFile using an async thread
internal sealed class AviCaptureWriter:ForwardingBase
{
    private Thread thread;
    private volatile Exception ex;
    private volatile IWin32Window owin;
    private readonly ProducerConsumer<CapturedFrame> sch=new ProducerConsumer<CapturedFrame>();
    private readonly int maxFramesinConsumer=10;
    private int ordernr=-1; //debug
    /// <summary>
    /// Goes false once a frame fails or the worker throws; after that the worker stops, and
    /// QueueFrame returns false or throws.
    /// </summary>
    private volatile bool wasok=true;
    /// <summary>
    /// Starts at -1, so it reaches 1 only after the worker has taken two frames; QueueFrame uses
    /// that to set dirty once.
    /// </summary>
    private int charcount=-1;
    private bool usedDLLbefore;
    /// <summary>
    /// Breadcrumb of the last step QueueFrame reached, shown in the message box when a
    /// NullReferenceException escapes.
    /// </summary>
    private string _lastSuccessDbg="init";
    public AviCaptureWriter(IWrappedItem f):base(f) {
    }
    private void CaptureSettings()
    {
        CapturedFrame cf=null;
        try {
            // The frame is consumed before wasok is checked, so after a failure one more frame can
            // be taken; it is then disposed in the finally block without being written.
            while ((cf=sch.Consume())!=null && wasok)
            {
                Interlocked.Increment(ref charcount);
                wasok&=inner.ProcessFrame(cf,owin);
                // Releases the frame once the inner writer is done with it.
                cf.InUse=false;
            }
        }
        catch (Exception _ex)
        {
            // Stored for QueueFrame, which rethrows it wrapped in an InvalidOperationException on
            // the calling thread.
            ex=_ex;
            wasok=false;
        }
        finally {
            Utility.DisposeAndNull(ref cf);
        }
    }
    public override bool ProcessFrame (CapturedFrame f, IWin32Window owner) {
        try {
            return QueueFrame(f,owner);
        }
        catch (NullReferenceException) {
            MessageBox.Show("Member nullref exception!"+Environment.NewLine+"Current state: "+_lastSuccessDbg+Environment.NewLine+" last success:"+CaptureHelper.LastSuccess+Environment.NewLine+CaptureHelper.GetDebugInfo());
            throw; //rethrow using this style so that we don't reset the stack trace
        }
    }
    public bool QueueFrame(CapturedFrame f,IWin32Window owner) {
        Contract.Requires(f!=null);
        _lastSuccessDbg="begin CaptureFrame Impl";
        ordernr++;
        owin=owner;
        _lastSuccessDbg="owin set";
        if (thread==null) {
            _lastSuccessDbg="starting thread";
            thread=new Thread(CaptureSettings);
            thread.Start();
            _lastSuccessDbg="thread started";
        }
        Contract.Assert(thread!=null);
        Contract.Assert(sch!=null);
        Contract.Assert(sch.CountChangedEvent != null);
        _lastSuccessDbg="wait for queue empty";
        // Back-pressure: with 10 or more frames pending, the caller waits on the count event in
        // slices of up to one second; the IsAlive check keeps a dead worker from blocking it
        // forever.
        while (sch.Count()>=maxFramesinConsumer && thread.IsAlive) //wait for the queue to be empty enough
        {
            _lastSuccessDbg="sch.CountChangedEvent.WaitOne";
            sch.CountChangedEvent.WaitOne(1000,true);
            _lastSuccessDbg="after WaitOne";
        }
        _lastSuccessDbg="sch.Enqueue";
        sch.Enqueue(f);
        _lastSuccessDbg="afterSchEnqueu";
        // The frame is already enqueued at this point, so a false return or the throw still leaves
        // it in the queue.
        if (!wasok)
        {
            if (ex!=null) {
                _lastSuccessDbg="throw exception of inner thread "+ex.Message;
                throw new InvalidOperationException("Exception of inner thread",ex);
            }
            _lastSuccessDbg="return with false (lost success)";
            return false;
        }
        else
        {
            // Runs once: as soon as the worker has processed at least two frames, the inherited
            // dirty flag is set.
            if (charcount > 0 && !usedDLLbefore) {
                dirty=true;
                usedDLLbefore=true; //only do this test once
            }
            _lastSuccessDbg="return default branch";
            return true;
        }
    }
    /// <summary>
    /// Frames handed over that the worker has not written yet.
    /// </summary>
    public int GetQueuedFrameCount() {
        return sch.Count();
    }
    public override void Close (PyroSoundEngine engine,bool export) {
        Contract.Assert(sch!=null);
        // The null is the end marker that makes the worker's Consume loop exit.
        sch.Enqueue(null);
        // Polls every 100 ms and stops waiting when the queue is empty, when no frame was ever
        // queued (no thread), or when the worker has ended.
        while (sch.Count()>0 && thread != null && thread.IsAlive) {
            Thread.Sleep(100);
        }
    }
}
