/*
 * Runs a firework show frame by frame, owning the renderer, sound engine, scheduler, sequencer and
 * effect simulator and passing shared timing and camera state between them. The constructor builds
 * the sound engine, simulator, scheduler and sequencer, and Initialize must then create the
 * renderer for a rendering control before RenderFrame is called. Each RenderFrame advances the
 * sequencer, updates and draws the live effect nodes through UpdateEffects, hands the captured
 * frame to a video exporter while recording, feeds the sound engine the camera pose and asks the
 * scheduler for new effects. A recording runs from StartRecording to FinishRecording, which swap
 * the active timer for the exporter's and back and rebuild the renderer with other flags. Shutdown
 * disposes the renderer, sound engine and scheduler and marks the show disposed so later frames
 * are skipped.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.IO;
using System.Drawing;
using System.Linq.Bridge;
using System.Threading;
using System.Windows.Forms;
using AviFile;
using ZalraLix;
using ZalraLix.Camera_System;
using ZalraLix.Effect_Simulation;
using ZalraLix.Effects;
using ZalraLix.Graphics;
using ZalraLix.UI;
using PyroSoundLib;
using SlimDX;
using SlimEngine;
using ZalraLixShared;

/// <summary>
/// Renderer, sound engine and scheduler sit behind Get/Set pairs; Shutdown sets all three to null,
/// and RenderFrame returns early once IsDisposed is true.
/// </summary>
[ContractVerification(true)]
internal sealed class FireworkShow
{
    /// <summary>
    /// Root timer: ResetTimer makes a fresh child of it the active timer, and AdvanceGlobalTimer
    /// ticks it once per call.
    /// </summary>
    private SlimEngine.GlobalTimer globalTimer;
    /// <summary>
    /// Replaced by CutToEffect with a camera that blends from the current view to the framing of
    /// one effect.
    /// </summary>
    internal InterpolatedCamera camera;
    internal readonly Sequencer sequencer;
    /// <summary>
    /// Effect instances still alive; UpdateEffects updates each one every frame and disposes and
    /// removes those whose AreAllNodesEnabled returns true.
    /// </summary>
    readonly List<FireworkEffectNode> effectNodes = new List<FireworkEffectNode>();
    /// <summary>
    /// Gates the re-collection of pending effects in RenderFrame through ShouldDo; constructed with
    /// 100.
    /// </summary>
    readonly EveryXFramesEvent regenerateEvent = new EveryXFramesEvent(100);
    private ZalraLix.GlobalSettings settings;
    private FireworkEffectLibrary effectLibrary;
    /// <summary>
    /// Non-null exactly while a recording runs, since IsRecording only tests this field;
    /// FinishRecording disposes it and sets it back to null.
    /// </summary>
    public VideoExporter exporter;
    /// <summary>
    /// Renderer flags saved by PrepareVideoExport so StopVideoExport can rebuild the renderer with
    /// them; set to null once used, so they are restored only once.
    /// </summary>
    private ProcessingFlags flagsBeforeExport;
    private EffectSimulator effectSimulator;
    public ZalraLix.Effects.LazyThumbnailCache thumbnailCache;
    /// <summary>
    /// Handler lists changed only through the Add/Remove methods below, which swap the whole
    /// delegate atomically.
    /// </summary>
    private FinishedHandler recordingFinished;
    private Action frameStarting;
    /// <summary>
    /// When true, CreateRenderer never asks for vsync.
    /// </summary>
    private readonly bool isInVideoMode;
    /// <summary>
    /// overloadReported limits the overload notice to one until the show is idle again;
    /// soundLoadingStarted makes StartSoundLoading run once; wasPlaying holds last frame's state so
    /// RenderFrame can spot the frame playback began.
    /// </summary>
    private bool overloadReported, soundLoadingStarted, wasPlaying;
    internal bool frameDropped;
    /// <summary>
    /// Set by Pause to whether playback was running, read and cleared by Resume.
    /// </summary>
    private bool resumeAfterPause;
    private readonly Input input = new Input();
    private bool isDisposed;
    private RenderingControl renderTarget;
    /// <summary>
    /// Set by Initialize to the form that contains the render target.
    /// </summary>
    public static Form mainForm;
    /// <summary>
    /// Control that CreateRenderer last built for; RecreateRenderer initializes against it, while
    /// renderTarget is the control whose Resize event is hooked.
    /// </summary>
    private RenderingControl renderControl;
    private SlimEngine.ITimer timer;
    private SceneRenderer2 renderer;
    private PyroSoundLib.PyroSoundEngine soundEngine;
    private FireworkScheduler scheduler;
    /// <summary>
    /// Held while recordingFinished handlers run; FinishRecording returns at once while it is held,
    /// so a handler that ends the recording again does not re-enter the cleanup.
    /// </summary>
    private readonly Latch finishLatch = new Latch();
    /// <summary>
    /// Kept even while no renderer exists, so Initialize can apply it to each new renderer.
    /// </summary>
    private FWEnvironment environment = FWEnvironment.Empty;
    /// <summary>
    /// RenderFrame only updates effects, records and drives sound while this latch is free.
    /// </summary>
    public readonly Latch captureLatch = new Latch();
    /// <summary>
    /// Effects collected by the simulator while the show is idle; SimulatePendingEffects consumes
    /// them and replaces the list.
    /// </summary>
    private IList<FireworkEffect> pendingEffects = new List<FireworkEffect>();

    /// <summary>Is called when a recording has been finished.</summary>
    public delegate void FinishedHandler(bool success, string fileName, string errorText, VideoExportSettings exportSettings);

    /// <summary>Initializes the render host. </summary>
    /// <param name="effectList">Effect list that should be displayed </param>
    /// <param name="settings">Settings to use </param>
    /// <param name="enableAdvLogOutput">Whether to log all events </param>
    /// <param name="windowHandle">Handle to main window </param>
    public FireworkShow(FireworkEffectLibrary effectList, GlobalSettings settings, bool enableAdvLogOutput, IntPtr windowHandle, LazyThumbnailCache thumbCache, bool isInVideoMode)
    {
        this.isInVideoMode = isInVideoMode;
        thumbnailCache = thumbCache;
        effectLibrary = effectList;
        this.settings = settings;
        // The active timer must exist before the sound engine and scheduler are built, so the
        // global timer and its first child come first.
        globalTimer = new SlimEngine.GlobalTimer();
        ResetTimer();
        // Sound resources are read from Resources.bin under the skyboxes root; the same path is
        // used to build the missing-directory message below.
        var resPath = GlobalSettings.GetSkyboxesRoot() + @"\Resources.bin";
        try
        {
            var load = ResourceFiles.OpenFile(resPath);
            bool noSound;
            // noSound reports that no sound card was found; the engine is still stored and only an
            // info dialog is shown.
            SetSoundEngine(new PyroSoundEngine(load, GlobalSettings.GetLocalContentRoot(), settings.IsDebugOverlayShown(), enableAdvLogOutput, GlobalSettings.ActiveSfxPath, windowHandle, GlobalSettings.CurrentUserSettings.SoundCardNr, out noSound));
            PyroSoundEngine.DoPrescan = GlobalSettings.CurrentUserSettings.ImproveMusicAccuracy;
            if (noSound)
            {
                Dialogs.ShowInfo(L.Loc("No sound card found: No sound will be played"));
            }
        }
        catch (SoundException ex)
        {
            // Sound setup failures are rethrown with a localized message meant for the UI, keeping
            // the original as inner exception.
            throw new ExceptionWithUIMessageException("Sound error", L.Loc("Unable to initialize sounds") + ": " + ex.Message, ex);
        }
        catch (DirectoryNotFoundException ex)
        {
            // The message adds the parent folder of the resource file and whether it exists, to
            // tell a missing root folder from a missing file inside it.
            var rootDir = Directory.GetParent(resPath).FullName;
            var rootFound = Directory.Exists(rootDir);
            throw new DirectoryNotFoundException("Could not find " + ex.Message + Environment.NewLine +
                "Root path: " + rootDir + ". Root exists = " + rootFound);
        }
        catch (FileLoadException ex)
        {
            // A file that exists but cannot be loaded is reported as a damaged installation.
            throw new CorruptInstallationException(ex.Message);
        }
        // The simulator gets a context wrapping this show; its Renderer stays unset until
        // Initialize assigns it.
        effectSimulator = new EffectSimulator(thumbCache, new SimulationContext(this), effectList);
        SetScheduler(new FireworkScheduler(this));
        // The static MusicCue sound engine is set here, so every music cue uses the engine of the
        // most recently constructed show.
        MusicCue.SoundEngine = GetSoundEngine();
        sequencer = new Sequencer();
        // Stop events from the sequencer go to OnSequencerEvent, which may clear effects and
        // prints the frame benchmark.
        sequencer.Subscribe(OnSequencerEvent);
    }

    public ITimer GetTimer()
    {
        return timer;
    }

    public void SetTimer(ITimer value)
    {
        timer = value;
    }

    /// <summary>
    /// Frame time of the active timer, which is the exporter's timer while recording.
    /// </summary>
    public double GetFrameTime() { return GetTimer().FrameTime; }

    public SceneRenderer2 GetRenderer()
    {
        return renderer;
    }

    /// <summary>
    /// The state an error report describes: the renderer, for DiagnosticsInfo.Collect.
    /// </summary>
    internal SceneRenderer2 GetDiagnosticState()
    {
        return renderer;
    }

    public void SetRenderer(SceneRenderer2 value)
    {
        renderer = value;
    }

    [Pure]
    private bool IsPlaying()
    {
        return sequencer.IsPlaying();
    }

    #region PropertyHandling

    /// <summary>Gets the PyroSoundEngine associated with this instance.</summary>
    public PyroSoundEngine GetSoundEngine()
    {
        return soundEngine;
    }

    private void SetSoundEngine(PyroSoundEngine value)
    {
        soundEngine = value;
    }


    public FireworkScheduler GetScheduler()
    {
        return scheduler;
    }

    private void SetScheduler(FireworkScheduler value)
    {
        scheduler = value;
    }

    #endregion

    [Pure]
    public int GetEffectCount() { return effectNodes.Count; }

    [Pure]
    public bool IsRecording() { return exporter != null; }

    #region Events

    /// <summary>Is raised when a recording has been finished.</summary>
    public void AddRecordingFinished(FinishedHandler value)
    {
        // Retries Combine and CompareExchange until the field still holds the value the new
        // delegate was built from, so concurrent adds are not lost.
        var location1 = recordingFinished;
        FinishedHandler location2;
        do
        {
            location2 = location1;
            var combination = (FinishedHandler)Delegate.Combine(location2, value);
            location1 = Interlocked.CompareExchange(ref recordingFinished, combination, location2);
        }
        while (location1 != location2);
    }

    /// <summary>
    /// Same retry loop as the add, using Delegate.Remove; removing a handler that is not present
    /// leaves the list unchanged.
    /// </summary>
    public void RemoveRecordingFinished(FinishedHandler value)
    {
        var location1 = recordingFinished;
        FinishedHandler location2;
        do
        {
            location2 = location1;
            var removal = (FinishedHandler)Delegate.Remove(location2, value);
            location1 = Interlocked.CompareExchange(ref recordingFinished, removal, location2);
        }
        while (location1 != location2);
    }

    /// <summary>Is raised at the start of every rendered frame.</summary>
    public void AddFrameStarting(Action value)
    {
        // Same compare-and-swap loop as AddRecordingFinished, for the per-frame callback list.
        var location1 = frameStarting;
        Action location2;
        do
        {
            location2 = location1;
            var combination = (Action)Delegate.Combine(location2, value);
            location1 = Interlocked.CompareExchange(ref frameStarting, combination, location2);
        }
        while (location1 != location2);
    }

    /// <summary>
    /// Removes one frame callback with the same compare-and-swap loop.
    /// </summary>
    public void RemoveFrameStarting(Action value)
    {
        var location1 = frameStarting;
        Action location2;
        do
        {
            location2 = location1;
            var combination = (Action)Delegate.Remove(location2, value);
            location1 = Interlocked.CompareExchange(ref frameStarting, combination, location2);
        }
        while (location1 != location2);
    }

    #endregion

    [Pure]
    public FireworkEffectLibrary GetEffectLibrary() { return effectLibrary; }

    internal void ResetTimer()
    {
        // Drops the current timer, for example the exporter's one after a recording, and makes a
        // new child of the global timer active.
        SetTimer(globalTimer.CreateChild());
    }

    public void AddExplosion(float time, Vector3 position, Matrix rotation, float size, float spread, bool isRing, bool isCrackling, bool playSound, Color? color)
    {
        // Smoke grows with size and saturates at 150: size 75 gives 0.5, size 300 gives 1.
        var smokeAmount = (size / 150f).ClampTo(0f, 1f);
        // Ring bursts get a billboard flash and ring-shaped smoke; other bursts get spray smoke
        // and sparks.
        if (isRing)
        {
            if (GetSoundEngine() != null && playSound)
            {
                // A crackling ring only adds sparks and returns before the flash and smoke;
                // crackling matters only when sound is played, otherwise the plain ring path runs.
                if (isCrackling)
                {
                    // Sparks get a child timer at the current speed offset by time, so they start
                    // with the explosion's own time.
                    GetRenderer().AddRandomSparks(GetTimer().CreateChild(GetTimer().Speed, time), position, size, spread, color);
                    return;
                }
                // The last argument grows with size: size 90 gives 2, size 180 gives 3.
                GetSoundEngine().PlaySound(position, PyroSoundUsage.Crackle, size, 1f + size / 90f);
            }
            // Enlarges the flash for big rings, capped at 8: size 240 gives 2, while sizes under
            // 40 give a negative value that shrinks it.
            var extraSize = Math.Min(8f, (size - 40f) / 100f);
            GetRenderer().AddTransformedBillboard(GetTimer().CreateChild(), position, rotation, settings.GetDefaultBorderWidth() * 0.6f + extraSize, settings.GetDefaultBorderWidth() + extraSize);
            GetRenderer().AddSmoke(ParticleEmitter.CreateRing(position, smokeAmount, ref rotation));
            return;
        }
        GetRenderer().AddSmoke(ParticleEmitter.CreateSpray(position, smokeAmount));
        // Non-ring bursts always add sparks; the explosion sound only plays when an engine exists
        // and playSound is set, with 1 + size/40, e.g. 3 for size 80.
        GetRenderer().AddRandomSparks(GetTimer().CreateChild(GetTimer().Speed, time), position, size, spread, color);
        if (GetSoundEngine() != null && playSound)
            GetSoundEngine().PlaySound(position, PyroSoundUsage.Explosion, size, 1f + size / 40f);
    }

    public void AddShellBurst(Vector3 position, Matrix rotation, float size)
    {
        // Flash growth in units of the default border width, capped at 6: size 4000 adds twice the
        // border width.
        var extraSize = settings.GetDefaultBorderWidth() * Math.Min(6f, size / 2000f);
        GetRenderer().AddTransformedBillboard(GetTimer().CreateChild(), position, rotation, settings.GetDefaultBorderWidth() * 0.4f + extraSize, settings.GetDefaultBorderWidth() + extraSize);
        if (GetSoundEngine() != null)
            GetSoundEngine().PlaySound(position, PyroSoundUsage.Bang, size, 0.8f + size / 1000f);
        // Smoke saturates at size 1000: size 500 gives 0.5.
        var smokeAmount = (size / 1000f).ClampTo(0f, 1f);
        GetRenderer().AddSmoke(ParticleEmitter.CreateRing(position, smokeAmount, ref rotation));
    }

    /// <summary>Updates all loaded effects and renders one frame.</summary>
    internal void UpdateEffects(bool render, ViewSettings viewSettings, Choreography currentChoreography, bool renderToDisplay, bool enableMarkingEffects)
    {
        FrameBenchmark.instance.OnStartTask("renderTasks");
        bool noMemFlag = false;
        try
        {
            // Walks backwards so RemoveAt does not shift nodes that are still to be visited.
            for (var i = effectNodes.Count - 1; i >= 0; i--)
            {
                // Tell fireworks about current frame time
                effectNodes[i].Update(this);
                // Nodes whose AreAllNodesEnabled is false stay; the rest are disposed and dropped.
                if (!effectNodes[i].AreAllNodesEnabled()) continue;
                effectNodes[i].Dispose();
                effectNodes.RemoveAt(i);
            }
        }
        catch (OutOfMemoryException)
        {
            // Normally, this should never happen
            noMemFlag = true;
        }
        // && binds before ||: the overload flag resets when there is no choreography, or when it
        // is not playing and no nodes are left.
        if (currentChoreography == null || !currentChoreography.IsPlaying && effectNodes.Count == 0)
            overloadReported = false;

        if (render)
        {
            bool effectsAllStopped = false, pastDieTime = false;
            try
            {
                // The renderer reports through out flags whether every effect has stopped and
                // whether the allowed time was exceeded.
                GetRenderer().RenderFrame(viewSettings, GetTimer().FrameTime, renderToDisplay, enableMarkingEffects, out effectsAllStopped, out pastDieTime);
            }
            catch (OutOfMemoryException)
            {
                noMemFlag = true;
            }
            // Running out of memory or passing the allowed time shows one notification until
            // overloadReported is reset above.
            if (noMemFlag || pastDieTime)
                if (!overloadReported)
                {
                    overloadReported = true;
                    Dialogs.ShowNotification(L.Loc("The effect manager is full and cannot display all effects.")
                        + Environment.NewLine +
                        "Ran out of memory: " + noMemFlag + ". Allowed time passed: " +
                        pastDieTime + Environment.NewLine);
                }
            // Once the renderer reports all effects stopped, any recording is finished without
            // saving, playback stops, effects are freed and the renderer is rebuilt.
            if (effectsAllStopped)
            {
                if (IsRecording())
                {
                    Dialogs.Log.Write("Finalizing video...");
                    FinishRecording(false, null, L.Loc("All effects already stopped"));
                }
                else
                {
                    Dialogs.Log.Write("All effects already stopped, redirecting clicks");
                }
                StopPlayback();
                FreeEffects();
                // Polls every 100 ms on the calling thread until the device can be reset;
                // RecreateRenderer needs that.
                while (!GetRenderer().Device.DeviceCanBeReset())
                    Thread.Sleep(100);
                RecreateRenderer();
            }
        }
    }

    public void AdvanceGlobalTimer()
    {
        // Ticks the root timer, which moves every child timer derived from it.
        if (globalTimer != null)
            globalTimer.Frame();
    }

    /// <summary>Advances the show by one frame, renders it and writes it to the video file while recording.</summary>
    public void RenderFrame(ViewSettings viewSettings, Choreography currentChoreography, bool render, bool isEditorMode, VideoRenderingForm videoForm, bool allowSkip, bool isPreview, EffectEditor editor)
    {
        Contract.Requires(sequencer != null);
        if (IsDisposed()) return;

        // The renderer is rebuilt when the wanted antialiasing differs from its current setting;
        // antialiasing only counts if the environment needs Z and AA.
        if (GetRenderer().IsMultisamplingChanged(GetRenderer().GetGraphicsQuality().DesiredAntialiasing && environment.NeedsZAndAA))
            RecreateRenderer();
        frameDropped = false;
        // The benchmark is created lazily; it must exist before any OnStartTask call below.
        if (FrameBenchmark.instance == null)
            FrameBenchmark.instance = new FrameBenchmark();
        FrameBenchmark.instance.OnStartNewFrame();
        FrameBenchmark.instance.OnStartTask("sequencer");
        // The sequencer advances first so IsPlaying below reflects this frame.
        sequencer.Frame(allowSkip, isPreview, this, GetRenderer(), IsRecording());

        // True only on the frame where playback switched from stopped to playing.
        var startedPlaying = IsPlaying() && !wasPlaying;
        wasPlaying = IsPlaying();

        // Sound loading starts once, on the first frame where a sound engine exists.
        if (!soundLoadingStarted)
        {
            FrameBenchmark.instance.OnStartTask("soundLoading");
            if (GetSoundEngine() != null)
            {
                GetSoundEngine().StartSoundLoading();
                soundLoadingStarted = true;
            }
        }

        if (frameStarting != null)
        {
            FrameBenchmark.instance.OnStartTask("frameCallbacks");
            // Frame callbacks run after the sequencer but before effects update and render.
            frameStarting();
        }

        try
        {
            if (GetRenderer() != null && captureLatch.IsFree)
            {
                // When playback starts: textures for the show are preloaded, the benchmark
                // restarts so its figures cover the playback, and the show's cues go to the render
                // pipeline.
                if (startedPlaying)
                {
                    Contract.Assume(GetRenderer().billboardTextures != null);
                    Contract.Assume(GetRenderer().renderPipeline != null);
                    GetRenderer().billboardTextures.Preload(currentChoreography);

                    FrameBenchmark.instance = new FrameBenchmark();
                    FrameBenchmark.instance.OnStartNewFrame();

                    Contract.Assume(currentChoreography != null);
                    GetRenderer().renderPipeline.SetCues(currentChoreography.GetCue3DElements());
                }
                else if (isEditorMode)
                {
                    Contract.Assume(editor != null);
                    Contract.Assume(GetRenderer().renderPipeline != null);
                    GetRenderer().renderPipeline.SetCues(editor.GetCue3DElements());
                }

                // Editor mode renders with empty view settings and not to the display; marking
                // effects are always enabled here.
                UpdateEffects(render, isEditorMode ? ViewSettings.Empty : viewSettings, currentChoreography, !isEditorMode, true);

                // While recording, each rendered frame is captured and handed to the exporter.
                if (render && IsRecording())
                    try
                    {
                        CapturedFrame renderedFrame = GetRenderer().CaptureFrame();
                        try
                        {
                            bool abortVideoRec = false;
                            var dispStr = string.Empty;
                            // A null capture sets the abort flag with a warning; exporter.Frame is
                            // still called, and a false result from it also aborts.
                            if (renderedFrame == null)
                            {
                                dispStr = L.Loc("Recording: renderedFrame == null, aborting recording");
                                Dialogs.ShowWarning(dispStr, null);
                                abortVideoRec = true;
                            }
                            Contract.Assume(exporter != null);
                            if (!exporter.Frame(renderedFrame, videoForm))
                                abortVideoRec = true;

                            // After the first written frame a window with the given class name is
                            // hidden and the video form brought to front.
                            if (exporter.Progress.IsFirstFrame)
                            {
                                //Recorded very first frame; Close the just opened window
                                WindowTools.HideWindow("MediaPlayer ClassID");
                                if (videoForm != null) videoForm.Activate();
                                exporter.Progress.IsFirstFrame = false;
                            }

                            if (abortVideoRec)
                            {
                                Contract.Assume(Dialogs.Log != null);
                                Dialogs.Log.Write("Error while recording: aborting recording");
                                FinishRecording(false, videoForm, dispStr);
                            }
                        }
                        catch
                        {
                            Utility.DisposeAndNull(ref renderedFrame);
                            throw;
                        }
                    }
                    catch (Exception ex)
                    {
                        Contract.Assume(Dialogs.Log != null);
                        Dialogs.Log.Write("Error while recording: aborting recording: " + Dialogs.FormatException(ex) + Environment.NewLine);
                        Dialogs.ReportError("Fatal error while recording", ex, DiagnosticsInfo.Collect(GetRenderer()));
                        var dispStr = "Error while recording: aborting recording: " + Dialogs.FormatException(ex);
                        FinishRecording(false, videoForm, dispStr);
                    }

                FrameBenchmark.instance.OnStartTask("music");

                // The sound engine is positioned with the frame timestamp and the camera pose, so
                // 3D sound follows the view.
                if (GetSoundEngine() != null && GetTimer() != null && GetRenderer() != null)
                    GetSoundEngine().Frame(GetTimer().FrameTimestamp, GetRenderer().GetCameraPosition(), GetRenderer().GetCameraDirection(), GetRenderer().GetCameraUp());

                //Re-generate effect data
                if (!IsPlaying() && effectNodes.Count == 0 && !GetRenderer().HasPendingEffects() && !IsRecording() && !isEditorMode && regenerateEvent.ShouldDo())
                    pendingEffects = effectSimulator.CollectEffects();
            }
        }
        catch (EffectCannotBeSimulatedException ex)
        {
            // An effect the simulator rejects is reported, removed from the library and its file
            // renamed with an .incompatible suffix.
            var errmsg = new[] {
                "Effect ", ex.Effect.Identifier.ToString(), " (File: ", ex.Effect.FileName,
                Environment.NewLine,
                ") This effect is unfortunately not compatible with this version of winFS (",
                GlobalSettings.ConfigSubfolder,
                "). If you want, you can try to obtain an updated version of this plugin."};
            var errormsg = string.Concat(errmsg);
            MessageBox.Show(errormsg, "Could not load effect", MessageBoxButtons.OK, MessageBoxIcon.Error);
            Contract.Assume(effectLibrary != null);
            effectLibrary.Remove(ex.Effect);
            if (!ex.Effect.FileName.IsNullOrEmpty() && File.Exists(ex.Effect.FileName))
                File.Move(ex.Effect.FileName, ex.Effect.FileName + ".incompatible");
        }

        // The scheduler is needed for every frame; after Shutdown it is null and this throws.
        if (GetScheduler() == null) throw new InvalidOperationException("GetScheduler() == null; How did we get here!?");
        FrameBenchmark.instance.OnStartTask("effectList");
        // The scheduler gets playback and recording state plus the render pipeline to schedule new
        // effects for the next frame.
        GetScheduler().ScheduleFrom(IsPlaying(), currentChoreography, true, IsRecording(), GetRenderer().renderPipeline);

        FrameBenchmark.instance.OnStartTask("simFinish");
    }

    public bool IsDisposed() { return isDisposed; }

    /// <summary>Saves the thumbnail cache and releases the renderer, the sound engine and the scheduler.</summary>
    internal void Shutdown()
    {
        Contract.Ensures(GetRenderer() == null, "Display device attached, cleanup failed!");
        Contract.Ensures(GetSoundEngine() == null, "Sound engine attached, cleanup failed!");
        Contract.Ensures(GetScheduler() == null, "Effect manager attached, cleanup failed!");
        // Marked first, so RenderFrame ignores further calls even if cleanup fails below.
        isDisposed = true;
        try
        {
            // Saving the thumbnail cache can fail on rights or I/O; that only warns, and the rest
            // of the cleanup still runs.
            thumbnailCache.SaveToFile(GlobalSettings.SharedCachePath);
            thumbnailCache.Dispose();
        }
        catch (UnauthorizedAccessException ex)
        {
            Dialogs.ShowWarning(L.Loc("Insufficient user rights to save settings.") + Environment.NewLine + ex.Message, null);
        }
        catch (IOException ex)
        {
            Dialogs.ShowWarning("Generic I/O exception. Unable to save settings. Message: " + ex.Message, null);
        }

        thumbnailCache = null;

        if (GetRenderer() != null)
            GetRenderer().Dispose();

        SetRenderer(null);

        if (GetSoundEngine() != null)
        {
            GetSoundEngine().Dispose();
            SetSoundEngine(null);
        }

        // Unlike the renderer and sound engine, the scheduler is not null-checked before disposal.
        GetScheduler().Dispose();
        SetScheduler(null);
    }

    /// <summary>Loads a firework effect.</summary>
    /// <param name="item">The effect to load.</param>
    public void LoadCue(BaseFireworkCue item)
    {
        // The scheduler builds the instance for the cue; it is updated from the next UpdateEffects
        // on.
        effectNodes.Add(GetScheduler().TakeInstance(item));
    }

    /// <summary>Loads a firework effect.</summary>
    /// <param name="item">The effect to load </param>
    public void LoadEffect(FireworkEffect item, Mortar mortar)
    {
        // Builds an instance of the effect launched from the given mortar and adds it to the live
        // nodes.
        effectNodes.Add(GetScheduler().BuildAtGround(item, mortar));
    }

    internal void ClearEffects()
    {
        // Scheduled effects are cleared before the live nodes are disposed; the scene is reset
        // only when a renderer exists.
        GetScheduler().ClearAll();
        foreach (var fireworkInstance in effectNodes) fireworkInstance.Dispose();

        effectNodes.Clear();

        if (GetRenderer() != null) GetRenderer().ResetScene();
    }

    /// <summary>Initializes the engine.</summary>
    /// <param name="target">Aim where to render to (e.g. the main winform or RenderView)</param>
    internal void Initialize(RenderingControl target, ProcessingFlags flags)
    {
        // Tears down any old renderer and builds a new one for target; every resize and
        // RecreateRenderer comes back here.
        Contract.Ensures(GetRenderer() != null, "Device still null after executing rendertarget creation.");
        ClearEffects();
        // The old control's Resize handler is removed first so repeated calls do not stack
        // handlers.
        if (renderTarget != null)
            // ReSharper disable once DelegateSubtraction
            renderTarget.Resize -= OnRenderTargetResize;

        if (GetRenderer() != null)
            GetRenderer().Dispose();

        SetRenderer(null);

        // A zero-sized control cannot hold a renderer; a minimized parent form is maximized to
        // give it a size, and a control without a form throws.
        if (target.Width == 0 || target.Height == 0)
        {
            var form = target.FindForm();
            if (form == null) throw new InvalidOperationException("Parent form not found; Renderer=" + target);
            if (form.WindowState == FormWindowState.Minimized) form.WindowState = FormWindowState.Maximized;
        }

        SetRenderer(CreateRenderer(target, flags));

        // The simulator draws with the new renderer, so it must be updated on each rebuild.
        effectSimulator.Renderer = GetRenderer();
        mainForm = target.FindForm();
        renderTarget = target;

        renderTarget.Resize += OnRenderTargetResize;

        // The stored environment is reapplied, since a new renderer does not carry the old one's.
        GetRenderer().SetEnvironment(environment);
    }

    private void OnRenderTargetResize(object sender, EventArgs e)
    {
        var form = renderTarget.FindForm();
        var zalralixForm = form as ZalraLixForm;
        // Resizes during form closing are ignored so no renderer is built for a closing window.
        if (zalralixForm != null && zalralixForm.IsClosing) return;

        // A zero width or height, as when minimized, is skipped; any other size rebuilds the
        // renderer with its current flags.
        if (renderTarget.Width > 0 && renderTarget.Height > 0)
            Initialize(renderTarget, GetRenderer().renderOptions);
    }

    private SceneRenderer2 CreateRenderer(RenderingControl target, ProcessingFlags flags)
    {
        // Remembered so RecreateRenderer can build for the same control.
        renderControl = target;
        GraphicsQuality quality;
        Size rtsize;
        // While recording, the video quality preset and the exporter's frame size replace the user
        // quality and the control size.
        if (IsRecording())
        {
            //Override quality and resolution
            quality = GraphicsQuality.VideoRenderingQuality;
            rtsize = exporter.FrameSize;
        }
        else
        {
            quality = new GraphicsQuality(GlobalSettings.CurrentUserSettings.Quality);
            rtsize = target.ClientRectangle.Size;
        }

        //On devices without AA/Z support unset flag
        quality.Antialiasing &= environment.NeedsZAndAA;

        // Vsync is used only outside recording and video mode, and only if the user enabled it.
        var vsync = !IsRecording() && GlobalSettings.CurrentUserSettings.Vsync && !isInVideoMode;
        if (GetScheduler() != null) GetScheduler().ClearAll();

        // With showShadows set the renderer gets an empty environment instead of the stored one.
        return new SceneRenderer2(target, settings, settings.GetCameraStartPosition(), vsync,
            quality,
            flags.showShadows ? FWEnvironment.Empty : environment,
            rtsize, flags);
    }


    /// <summary>
    /// Builds the renderer anew from the current settings (the quality preset among them), with
    /// the flags it had, and draws the choreography's current frame with it.
    /// </summary>
    internal void Reinitialize(bool render, ViewSettings viewSettings, Choreography currentChoreography, bool renderToDisplay, bool enableMarkingEffects)
    {
        RecreateRenderer();
        UpdateEffects(render, viewSettings, currentChoreography, renderToDisplay, enableMarkingEffects);
    }

    internal void RecreateRenderer()
    {
        // Keeps the current renderer's flags; needs a renderer to exist.
        RecreateRenderer(GetRenderer().renderOptions);
    }

    internal void RecreateRenderer(ProcessingFlags newFlags)
    {
        // Effects and the scene are cleared before Initialize disposes the old renderer.
        ClearEffects();
        GetRenderer().ResetScene();
        Initialize(renderControl, newFlags);
    }

    /// <summary>Starts a video export: the show is recorded from its start while it plays.</summary>
    /// <returns>False if the recording could not start.</returns>
    internal bool PrepareVideoExport(VideoExportSettings exportSettings)
    {
        // Only one export at a time; a running one returns false.
        if (IsRecording()) return false;
        // Read before StartRecording, which rebuilds the renderer with the export's flags.
        var flags = GetRenderer().renderOptions;
        if (!StartRecording(exportSettings)) return false;
        // Stored only on success, so StopVideoExport restores nothing after a failed start.
        flagsBeforeExport = flags;
        // The show rewinds to 0 and plays, so the video starts at the beginning.
        if (sequencer.Choreography != null) sequencer.Choreography.PlaybackPosition = 0f;
        sequencer.Play(null);
        return true;
    }

    [Pure]
    internal bool IsExportingVideo() { return IsRecording(); }

    /// <summary>The frames of the running export that still wait to be written; 0 when no writer
    /// thread queues them.</summary>
    [Pure]
    internal int GetPendingFrameCount()
    {
        // Only an AviCaptureWriter progress object queues frames; any other exporter gives 0.
        var writer = exporter != null ? exporter.Progress as AviCaptureWriter : null;
        return writer != null ? writer.GetQueuedFrameCount() : 0;
    }

    /// <summary>Ends the video export: stops the playback and finishes the recording, then renders
    /// at the window's size with the flags from before the export again.</summary>
    /// <param name="saveFile">Whether to save the video (false = drop it)</param>
    internal void StopVideoExport(bool saveFile, VideoRenderingForm videoForm, string errorText)
    {
        // Closing the progress form at the end of an export calls this once more.
        if (IsRecording())
        {
            // Playback stops before the recording is finished and saved or dropped.
            StopPlayback();
            FinishRecording(saveFile, videoForm, errorText);
        }
        // Restores the flags once, even if the recording was already finished elsewhere before
        // this call.
        if (!IsRecording() && flagsBeforeExport != null)
        {
            var flags = flagsBeforeExport;
            flagsBeforeExport = null;
            RecreateRenderer(flags);
        }
    }

    /// <summary>The state of the running export, for the log.</summary>
    internal string GetExportDiagnostics()
    {
        var choreography = sequencer.Choreography;
        // Frame number and timestamp come from the exporter and its timer while recording, 0
        // frames otherwise.
        return "Frames: " + (exporter != null ? exporter.GetFrameNumber() : 0)
            + ", timer: " + GetTimer().FrameTimestamp
            + ", playback position: " + (choreography != null ? choreography.PlaybackPosition + " of " + choreography.Duration : "no show")
            + ", effects: " + effectNodes.Count;
    }

    /// <summary>Starts recording the show with the given export settings.</summary>
    internal bool StartRecording(VideoExportSettings exportSettings)
    {
        var sucess = false;
        var error = string.Empty;
        try
        {
            var uses16BitMode = false;

            // Any screen in 16-bit colour mode blocks recording with a message.
            foreach (var s in Screen.AllScreens)
                if (s.BitsPerPixel == 16)
                {
                    error = L.Loc("Cannot record video when using 16-bit color mode");
                    uses16BitMode = true;
                }

            if (!uses16BitMode)
            {
                // AVI output uses an AVI writer; any other output writes an image sequence.
                if (exportSettings.GetOutput() == VideoRenderingOutput.AVI)
                {
                    var writer = new AviVideoWriter();
                    exporter = new AviExporter(exportSettings, GetSoundEngine(), writer);
                }
                else
                {
                    exporter = new ImageSequenceWriter(exportSettings, GetSoundEngine());
                }

                // The exporter's timer becomes active, so frames advance by the export's frame
                // time, not by wall-clock time.
                SetTimer(exporter.CreateTimer());

                // Sound effects follow the user's video export setting; FinishRecording turns them
                // back on.
                GetSoundEngine().SoundEffectsEnabled = GlobalSettings.CurrentUserSettings.VideoExport_SoundEffectsEnabled;

                sucess = true;
            }
        }
        catch (SoundException ex)
        {
            // The sound error is shown here, and error is cleared so FinishRecording shows no
            // second warning.
            Dialogs.ShowWarning(ex.Message, null);
            error = string.Empty;
            sucess = false;
        }
        catch (Exception ex)
        {
            Dialogs.ReportError("Unable to initialize video recording.", ex, DiagnosticsInfo.Collect(GetRenderer()));
            error = "Unable to initialize video recording: " + Dialogs.FormatException(ex);
            sucess = false;
        }

        // A failed start still goes through FinishRecording, so handlers are told of the failure
        // and the timer is reset.
        if (!sucess)
        {
            Dialogs.Log.Write("Video recording canceled");
            FinishRecording(false, null, error);
        }

        // On success the renderer is rebuilt with the export's TargetCues as flags, at the
        // exporter's frame size.
        var newFlags = exportSettings.TargetCues;
        if (sucess)
        {
            RecreateRenderer(newFlags);
            var watermarkText = "mmioUseVFW,0";
            // A text sprite is drawn into the video when ActivationForm does not accept the key.
            if (!ActivationForm.IsKeyAccepted(MainForm.errorLogText))
                GetRenderer().RenderTextSprite(watermarkText, false);
        }

        return sucess;
    }


    /// <summary>Finishes the current recording and cleans up everything afterwards.</summary>
    /// <param name="saveFile">Whether to save the file (false = delete file)</param>
    /// <param name="handle">Where to show the dialog</param>
    /// <param name="preFormattedErrorText">Error which triggered video recording aborting. Might be empty string</param>
    internal void FinishRecording(bool saveFile, IWin32Window handle, string preFormattedErrorText)
    {
        // Returns while recordingFinished handlers are running.
        if (!finishLatch.IsFree) return;
        // Effects, texture caches and a forced collection free memory before the output file is
        // closed.
        ClearEffects();
        GetRenderer().ClearTextureCaches();
        GC.Collect();

        string newFilename = null;
        var succeeded = true;
        // Captured before the exporter is disposed, for the handlers and the save dialog.
        var exportSettings = exporter != null ? exporter.Settings : null;

        if (!preFormattedErrorText.IsNullOrEmpty())
            Dialogs.ShowWarning("Video recording aborted: " + preFormattedErrorText, null);

        try
        {
            if (exporter != null)
            {
                // The exporter closes its output with the sound engine; saveFile decides whether
                // it is kept.
                exporter.Close(GetSoundEngine(), saveFile);

                if (saveFile)
                {
                    bool repeat;
                    do
                    {
                        repeat = false;
                        var destFileName = string.Empty;

                        // With a progress display the user picks the target file; otherwise the
                        // name set in the export settings is used.
                        if (exporter.Settings.ShowProgress)
                        {
                            //User has to select a file name on his own
                            using (var saveFileDialog = new SaveFileDialog { DefaultExt = ".avi", Filter = @"AVI files (*.avi)|*.avi", FileName = exportSettings.TempFolder, AddExtension = true, Title = L.Loc("Save video as..."), CheckPathExists = true })
                            {
                                if (saveFileDialog.ShowDialog(handle) == DialogResult.OK)
                                    destFileName = saveFileDialog.FileName;
                            }
                        }
                        else
                        {
                            //Filename was already selected
                            destFileName = exportSettings.FileName;
                        }

                        // The suffix check is case-sensitive: a name ending in .AVI becomes
                        // name.AVI.avi.
                        if (!destFileName.IsNullOrEmpty() && !destFileName.EndsWith(@".avi"))
                        {
                            destFileName = destFileName + ".avi";
                        }

                        // An empty name, as from a cancelled dialog, skips the move.
                        if (!destFileName.IsNullOrEmpty())
                            try
                            {
                                exporter.MoveOutputFileTo(destFileName);
                            }
                            catch (UnauthorizedAccessException)
                            {
                                // When access is denied a warning is shown and the loop asks for a
                                // target again.
                                Dialogs.ShowWarning(L.Loc("Access denied: Cannot save to selected directory."), null);
                                repeat = true;
                            }
                    }
                    while (repeat);

                    // Get name before the exporter is disposed
                    newFilename = exporter.GetOutputFileName();
                }
            }
        }
        catch (OutOfMemoryException)
        {
            // succeeded is left unchanged here; only other exceptions mark the recording as
            // failed.
            Dialogs.ShowError("Out of memory. This usually happens when xAllocData()/malloc is executed but there is no free memory left. Is there maybe another program which occupies all memory?", "Out of memory", null);
        }
        catch (Exception ex)
        {
            succeeded = false;
            Dialogs.ReportError("Unhandled exception", ex, DiagnosticsInfo.Collect(GetRenderer()));
            preFormattedErrorText = "Unhandled exception" + Environment.NewLine + Dialogs.FormatException(ex);
        }
        finally
        {
            // Whatever happened above, the exporter is disposed and cleared, the normal timer
            // restored and sound effects enabled again.
            if (exporter != null)
            {
                exporter.Dispose();
                exporter = null;
            }

            ResetTimer(); //Restore parent's ITimer

            GetSoundEngine().SoundEffectsEnabled = true;
        }
        // Handlers run while the latch is held; success needs both no failure and saveFile.
        using (finishLatch.GetToken())
        {
            if (recordingFinished != null)
                recordingFinished(succeeded & saveFile, newFilename, preFormattedErrorText, exportSettings);
        }
    }

    /// <summary>
    /// Saves a screenshot of the current rendertexture to a png file in the
    /// directory specified by the Setting "ScreenshotPath".
    /// </summary>
    internal void SaveScreenshot()
    {
        try
        {
            if (!Directory.Exists(settings.ScreenshotPath))
                Directory.CreateDirectory(settings.ScreenshotPath);

            // Name from the local time as year, two-digit month, day, hour, minute, second and
            // three-digit millisecond, e.g. parts 5 and 7 become 05 and 07.
            var filename = DateTime.Now.Year + DateTime.Now.Month.ToString("00") +
                DateTime.Now.Day.ToString("00") + "_" + DateTime.Now.Hour.ToString("00") +
                DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") +
                "_" + DateTime.Now.Millisecond.ToString("000") + ".png";

            // The path is concatenated directly, so ScreenshotPath must end with a separator to
            // put the file inside that folder.
            GetRenderer().GetScreenshotFacility().SaveScreenshotToPngFile(settings.ScreenshotPath + filename);
        }
        catch (Exception ex)
        {
            // Any failure, including creating the folder, is shown as a dialog and not rethrown.
            Dialogs.ShowException("Could not save screenshot to directory " + settings.ScreenshotPath, ex);
        }
    }

    /// <summary>Frees all resources used by the effects itself (Does not dispose this instance).</summary>
    internal void FreeEffects()
    {
        ClearEffects();
    }

    [Pure]
    public static float GetTailLengthFactor(ParamSource ps)
    {
        // Scales the estimated tail length by 0.8: an estimate of 10 gives 8.
        float tailLength;
        ps.EstimateTailLength(out tailLength);
        tailLength *= 0.8f;
        return tailLength;
    }

    internal void AddTrail(ITimer t, NewTail tail, ParamSource ps, BallisticSimulator simulator)
    {
        var tailLength = ps.GetTailLength();
        // Lengths below 0.001 count as unset and fall back to the scaled estimate.
        if (tailLength < 0.001f) tailLength = GetTailLengthFactor(ps);
        // If the renderer rejects the trail, a warning suggests stopping the show.
        if (!GetRenderer().TryAddTrail(t, tail, tailLength, simulator)) ShowEffectSystemOverloaded();
    }

    private static void ShowEffectSystemOverloaded() { Dialogs.ShowWarning(L.Loc("Cannot place new effect") + ". Effect system too loaded." + Environment.NewLine + L.Loc("Stopping is highly recommended!"), null); }

    /// <summary>
    /// Transforms the given particle data and registers it with the renderer.
    /// </summary>
    internal DisposableBag RegisterParticleData(ParticleData part, Vector3 tempEffectLoc, Matrix rotation, Vector3 velocity)
    {
        // Vertices are moved into place in place before being queued; the returned bag is the
        // handle for AddRegisteredParticleData.
        OffsetBufferWithUnregisteredAndAddedVertexBuffer(part, tempEffectLoc, rotation, velocity);
        DisposableBag offsetBufIdx;
        GetRenderer().EnqueueBuildRequest(part, tempEffectLoc, out offsetBufIdx);

        return offsetBufIdx;
    }

    internal void AddRegisteredParticleData(DisposableBag buildResult, float time)
    {
        // The built data gets a child timer at speed 1.0 starting at time.
        GetRenderer().AddBuildResult(GetTimer().CreateChild(1.0, time), buildResult);
    }

    internal void AddParticleData(float time, ParticleData part, Vector3 tempEffectLoc, Matrix rotation, Vector3 velocity)
    {
        var offsetBufIdx = RegisterParticleData(part, tempEffectLoc, rotation, velocity);

        // Register, process the queue, then add: the build must be done before its result is
        // attached.
        GetRenderer().ProcessBuildQueue();

        AddRegisteredParticleData(offsetBufIdx, time);
    }


    /// <summary>
    /// Rotates and offsets the vertices of the given particle data in place.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    internal static unsafe void OffsetBufferWithUnregisteredAndAddedVertexBuffer(ParticleData part, Vector3 tempEffectLoc, Matrix rotation, Vector3 velocity)
    {
        // Data that cannot render gets no initial velocity added.
        if (!part.canRender)
            velocity = Vector3.Zero;

        // Positions are rotated only for enabled data; the loops below rotate velocities but never
        // positions.
        if (part.IsEnabled)
        {
            // Rotate positions
            for (var i = 0; i < part.Vertices.Length; i++)
            {
                // fixed pins the array element so the transform can write through the pointer.
                fixed (ParticleVertex* elem = &part.Vertices[i])
                {
                    Vector3.TransformCoordinate(ref elem->Position, ref rotation, out elem->Position);
                }
            }
        }

        // Each branch below does only the work needed for identity rotation or zero velocity; all
        // of them move positions by tempEffectLoc.
        if ((rotation != Matrix.Identity) && (velocity != Vector3.Zero))
            for (var i = 0; i < part.Vertices.Length; i++)
            {
                fixed (ParticleVertex* elem = &part.Vertices[i])
                {
                    // Rotate velocity
                    Vector3.TransformCoordinate(ref elem->Velocity, ref rotation, out elem->Velocity);
                    // Transform velocity
                    Vector3.Add(ref elem->Velocity, ref velocity, out elem->Velocity);
                    // Transform position
                    Vector3.Add(ref elem->Position, ref tempEffectLoc, out elem->Position);
                }
            }
        else
        {
            if (rotation != Matrix.Identity)
                for (var i = 0; i < part.Vertices.Length; i++)
                {
                    fixed (ParticleVertex* elem = &part.Vertices[i])
                    {
                        // Rotate velocity
                        Vector3.TransformCoordinate(ref elem->Velocity, ref rotation, out elem->Velocity);
                        // Transform position
                        Vector3.Add(ref elem->Position, ref tempEffectLoc, out elem->Position);
                    }
                }
            else
            {
                // E.g. identity rotation, position (1,2,3), location (10,0,0), velocity (0,5,0):
                // the vertex ends at (11,2,3) and its velocity gains 5 in y.
                if (velocity != Vector3.Zero)
                    for (var i = 0; i < part.Vertices.Length; i++)
                    {
                        fixed (ParticleVertex* elem = &part.Vertices[i])
                        {
                            // Transform velocity
                            Vector3.Add(ref elem->Velocity, ref velocity, out elem->Velocity);
                            // Transform position
                            Vector3.Add(ref elem->Position, ref tempEffectLoc, out elem->Position);
                        }
                    }
                else
                    for (var i = 0; i < part.Vertices.Length; i++)
                    {
                        fixed (ParticleVertex* elem = &part.Vertices[i])
                        {
                            // Transform position
                            Vector3.Add(ref elem->Position, ref tempEffectLoc, out elem->Position);
                        }
                    }
            }
        }
    }

    internal void CutToEffect(FireworkEffect fireworkEffect)
    {
        var directCamera = new DirectCamera();
        FireworkEffect.FramingBounds bounds;
        fireworkEffect.PositionCameraForRoot(ref directCamera, out bounds);
        // The first cut blends from the target itself; later cuts blend from the current view to
        // the new framing over 0.70.
        camera = new InterpolatedCamera(camera == null ? directCamera : camera.GetCurrentCamera(), directCamera, GetTimer(), 0.70f);
    }

    internal void SetEnvironment(FWEnvironment value)
    {
        // Stored even without a renderer; Initialize applies it to the next one.
        environment = value;
        if (GetRenderer() == null) return;
        GetRenderer().SetEnvironment(value);
    }

    internal void SetShowEffectGain(float showEffectGain)
    {
        if (sequencer == null) return;
        sequencer.SetEffectGain(showEffectGain);
    }

    internal void StopPlayback()
    {
        if (sequencer == null) return;
        if (sequencer.IsPlaying()) sequencer.Stop();
    }

    /// <summary>Stops the playback, and with it the music, where it is; Resume goes on from
    /// there if it was playing. A recording plays on: showing its progress form pauses.</summary>
    internal void Pause()
    {
        // Recordings keep playing; Pause does nothing and Resume has nothing to resume.
        if (IsRecording()) return;
        resumeAfterPause = IsPlaying();
        StopPlayback();
    }

    /// <summary>Plays on from where the last Pause stopped; does nothing if nothing was playing
    /// then.</summary>
    internal void Resume()
    {
        if (!resumeAfterPause) return;
        resumeAfterPause = false;
        sequencer.Play(null);
    }

    internal void SetChoreography(Choreography value)
    {
        sequencer.Choreography = value;
    }

    /// <summary>Moves the playback of the current show to the given time (seek).</summary>
    internal void SetPlaybackPosition(float position)
    {
        // Ignored when no show is set.
        if (sequencer.Choreography != null) sequencer.Choreography.PlaybackPosition = position;
    }

    private void OnSequencerEvent(SequencerEvent evt)
    {
        // Start events are ignored; on stop, effects may be cut off by user setting and the
        // benchmark prints its results.
        if (evt.IsStart) return;
        if (GlobalSettings.CurrentUserSettings.CutOffEffectsOnStop) ClearEffects();

        FrameBenchmark.instance.PrintResults();
    }

    /// <summary>The names of all loaded effects. </summary>
    internal string GetEffectInfo()
    {
        // Each live node contributes its effect name.
        return effectNodes.Select(ef => ef.GetEffectName()).ArrayToString();
    }

    [Pure]
    internal IList<FireworkEffect> GetPendingEffects() { return pendingEffects; }

    /// <summary>The user's input, for cameras steered by hand.</summary>
    [Pure]
    internal Input GetInput() { return input; }

    internal void SimulatePendingEffects(Action<float> value)
    {
        // The list is replaced after simulation, so the next call starts with an empty list.
        effectSimulator.Simulate(pendingEffects, value);
        pendingEffects = new List<FireworkEffect>();
    }

    /// <summary>What the user does with the keyboard: KeyState tells whether a key is held down.</summary>
    internal sealed class Input
    {
        /// <summary>
        /// Reads keyboard state through KeyboardState.GetKey when called, not a stored snapshot.
        /// </summary>
        public readonly Func<Keys, bool> KeyState = KeyboardState.GetKey;
    }
}
