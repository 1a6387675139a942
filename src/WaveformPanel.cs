/*
 * Draws a waveform into an offscreen buffer on a background thread and paints that buffer once it
 * is ready. MarkDirty requests a redraw. The next paint stops any running render, rebuilds the
 * buffer if the control size changed, and starts a low-priority thread. That thread renders and
 * then invalidates the control through BeginInvokeIfNecessary. Until the buffer is ready, each
 * paint clears to the background color. keepRendering and bufferReady are volatile because both
 * threads read and write them.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using PyroSoundLib;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using ZalraLix;
using ZalraLix.UI;

internal sealed class WaveformPanel : WaveformPainter
{
    public WaveformPanel(WaveData waveForm, float viewTime, Size waveformSize, Control dataFillControl) : base(waveForm, viewTime, waveformSize, dataFillControl)
    {
    }

    protected override void InvalidateDisplay()
    {
        this.displayControl.Invalidate();
    }

    private void RenderWaveform(Func<bool> cancellationPending)
    {
        Contract.Requires(cancellationPending != null);
        // Without wave data nothing is drawn, yet RenderThreadProc still marks the buffer ready.
        if (this.waveData == null)
        {
            return;
        }
        using (WaveformRenderer waveformRenderer = new WaveformRenderer(this.offscreen, this.waveData))
        {
            base.ConfigureRenderer(waveformRenderer);
            if (this.waveData != null)
            {
                waveformRenderer.DrawDataFilling(cancellationPending);
            }
        }
    }

    protected override void MarkDirty()
    {
        this.needsRedraw = true;
    }

    private void StopRenderThread()
    {
        if (this.renderThread != null)
        {
            // Clearing keepRendering changes what the callback given to the renderer returns, and
            // Join blocks until the thread ends. The flag is then set back to true for the next
            // thread.
            this.keepRendering = false;
            this.renderThread.Join();
        }
        this.renderThread = null;
        this.keepRendering = true;
    }

    private bool ShouldContinue()
    {
        return this.keepRendering;
    }

    [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
    public override void OnPaintPanel(PaintEventArgs e)
    {
        if (this.needsRedraw)
        {
            this.needsRedraw = false;
            this.StopRenderThread();
            // The buffer is rebuilt only when it is missing or its size differs from the control's
            // size.
            if (this.offscreen == null || !this.offscreen.Size.Equals(this.displayControl.Size))
            {
                Utility.DisposeAndNull<OffscreenGraphics>(ref this.offscreen);
                this.offscreen = new OffscreenGraphics(this.displayControl, this.waveformSize)
                {
                    ClearColor = Color.White
                };
            }
            this.renderThread = new Thread(new ThreadStart(this.RenderThreadProc));
            this.renderThread.Priority = ThreadPriority.Lowest;
            // The flag is cleared before the thread starts, so paints show the background instead
            // of the old buffer while rendering runs.
            this.bufferReady = false;
            this.renderThread.Start();
        }
        if (this.bufferReady)
        {
            // Copy failures with OutOfMemoryException or ArgumentException end the paint without
            // drawing anything, and the clear below is skipped too.
            try
            {
                this.offscreen.CopyVisibleRegionToScreen(e.Graphics);
                return;
            }
            catch (OutOfMemoryException)
            {
                return;
            }
            catch (ArgumentException)
            {
                return;
            }
        }
        e.Graphics.Clear(this.backgroundColor);
    }

    public override void Dispose()
    {
        try
        {
            // The render thread is joined before the buffer it draws into is disposed.
            this.StopRenderThread();
            Utility.DisposeAndNull<OffscreenGraphics>(ref this.offscreen);
        }
        finally
        {
            base.Dispose();
        }
    }

    private void RenderThreadProc()
    {
        this.RenderWaveform(new Func<bool>(this.ShouldContinue));
        // A cancelled render leaves bufferReady false, so the partial image is never shown.
        if (!this.ShouldContinue())
        {
            this.bufferReady = false;
            return;
        }
        this.bufferReady = true;
        try
        {
            // An InvalidOperationException from scheduling the invalidate is ignored.
            this.displayControl.BeginInvokeIfNecessary(delegate()
            {
                this.displayControl.Invalidate();
            });
        }
        catch (InvalidOperationException)
        {
        }
    }

    private volatile bool bufferReady;

    private Thread renderThread;

    private OffscreenGraphics offscreen;

    private bool needsRedraw = true;

    private volatile bool keepRendering = true;
}
