/*
 * Renders a Direct3D 9 scene of particle trails, billboards, a background pipeline and screen
 * overlays each frame, on top of the SlimEngine base graphics class. Callers on other threads can
 * queue particle builds through a locked queue; the render thread then drains part of that queue
 * within a vertex budget. Producers also add billboards, render items and one-shot renderables,
 * which RenderFrame consumes. RenderFrame draws the background, an optional bloom chain built from
 * pooled post-process targets, the particles, the distance-sorted entries, the overlays and text,
 * then presents or holds the frame. BeginCustomTarget or BeginSecondaryTarget redirects drawing
 * away from the back buffer and suppresses presenting; CaptureScreenshot switches drawing back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AviFile;
using ZalraLixShared;
using ZalraLix;
using SlimDX;
using SlimDX.Direct3D9;
using SlimEngine;
using SlimEngine.Renderables;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;

/// <summary>
/// Owns the compositor, the overlay renderer, the background pipeline, the screenshot facility and
/// the surface pool, and releases them in Dispose before the base device is disposed.
/// </summary>
internal sealed class SceneRenderer2 : SlimGraphics, IDisposable
{
    /// <summary>
    /// Passed to every particle batch render. It is true only between BeginCustomTarget and the
    /// next CaptureScreenshot.
    /// </summary>
    private bool customTargetParticles;
    /// <summary>
    /// Chooses between Renderer.End, which presents, and EndWithoutPresent at the end of
    /// RenderFrame. It starts from options.showStatus, SetRenderTarget clears it and
    /// CaptureScreenshot sets it again.
    /// </summary>
    private bool presentFrame;
    private PostProcessor postProcessor;

    private OverlayRenderer overlayRenderer;
    private ScreenOffsetShader screenOffsetShader;
    public readonly SegmentEmitter cameraBinding;
    internal ParticleCueBuilder sceneCompositor;
    private ParticleBatch particleBatch;
    /// <summary>
    /// Set whenever particles are added; RenderFrame then sorts the batch by camera distance once
    /// and clears it.
    /// </summary>
    private bool needsSort;
    /// <summary>
    /// Reset at the start of each RenderFrame and set by BuildResult when EmitCues fails;
    /// RenderFrame reports it through its buildFailure out parameter.
    /// </summary>
    private bool buildFailed;
    private TrackedObjectList<IMortalGraphicsObject> billboardObjects = new TrackedObjectList<IMortalGraphicsObject>();
    private TrackedObjectList<IMortalGraphicsObject> extraObjects = new TrackedObjectList<IMortalGraphicsObject>();
    /// <summary>
    /// Drawn once in the next frame, then cleared; 100 is only the starting capacity.
    /// </summary>
    private List<IRenderable> pendingRenderables = new List<IRenderable>(100);
    /// <summary>
    /// Items added since the last frame. RenderFrame shapes them into CueItems for the light update
    /// and then clears the list, so each item feeds the lights for one frame only.
    /// </summary>
    private List<RenderItem> renderItems = new List<RenderItem>();
    private RenderableText captionText;
    internal BillboardTextures billboardTextures;
    internal SceneBackground renderPipeline;
    private ParticleField particleField;
    /// <summary>
    /// While true, RenderFrame skips the bloom chain.
    /// </summary>
    private bool customTargetActive;
    /// <summary>
    /// The target every pass of RenderFrame clears and draws to; it starts as the back buffer.
    /// </summary>
    private IRenderTarget currentTarget;
    private IRenderTarget secondaryTarget;
    private RenderTarget customTarget;
    private ZalraLix.Graphics.GraphicsQuality graphicsQuality;

    /// <summary>
    /// Filled during the frame by the background pipeline and the particle pass, sorted by camera
    /// distance and drawn. It is cleared at the start of each RenderFrame.
    /// </summary>
    private readonly DepthSortedList sortedEntries = new DepthSortedList(512);
    /// <summary>
    /// Used only by the first bloom level, which gathers the particle and billboard draws into it
    /// and draws them into the bloom source target.
    /// </summary>
    private readonly DepthSortedList bloomEntries = new DepthSortedList(256);
    public readonly ProcessingFlags renderOptions;
    private ZalraLix.GlobalSettings globalSettings;
    /// <summary>
    /// Multicast delegate changed without locks by AddPostRenderHandler and
    /// RemovePostRenderHandler. It is fired with the bloom source target.
    /// </summary>
    private Action<IRenderTarget> postRenderHandlers;

    /// <summary>
    /// Shared between threads that enqueue builds and the render thread; every access locks the
    /// queue object itself.
    /// </summary>
    private System.Collections.Generic.Queue<DisposableBag> buildQueue = new System.Collections.Generic.Queue<DisposableBag>();
    /// <summary>
    /// Created on the first CaptureFrame with the size and format of the target current at that
    /// time.
    /// </summary>
    private SurfacePool surfacePool;
    private AlphaBlendState bloomBlendState;
    /// <summary>
    /// Adds source and destination in full: a source of 0.5 over a destination of 0.5 gives 1.0.
    /// </summary>
    private AlphaBlendState additiveBlend = new AlphaBlendState(true, Blend.One, Blend.One);
    /// <summary>
    /// Gives source × (1 − destination) + destination. With 0.5 over 0.5 that is 0.75 rather than
    /// 1.0, so bright areas saturate more slowly than with additive blending.
    /// </summary>
    private AlphaBlendState screenBlend = new AlphaBlendState(true, Blend.InverseDestinationColor, Blend.One);
    private ScreenshotFacility screenshotFacility;

    /// <summary>
    /// Scene objects drawn every frame. A framesLeft of -1 keeps an object indefinitely; a positive
    /// value counts down and removes it at zero.
    /// </summary>
    private List<SceneRenderer2.TimedSceneObject> timedObjects = new List<TimedSceneObject>();
    private bool showStatistics;


    
    /// <summary>
    /// Builds the device through the base class and checks the GPU. It fails with
    /// SlimCapsNotSupportedException, listing every missing capability, before creating any scene
    /// resources.
    /// </summary>
    public SceneRenderer2(ZalraLix.UI.RenderingControl renderingControl, ZalraLix.GlobalSettings settings, Vector3 cameraPosition, bool deviceOption, ZalraLix.Graphics.GraphicsQuality quality, ZalraLix.Graphics.FWEnvironment environment, Size size, ProcessingFlags options)
        : base(renderingControl.RenderControl, true, quality.Antialiasing, deviceOption, cameraPosition, Vector3.Zero, true, options.showLabels, size)
    {
        DiagnosticsInfo.RecordMemory(MemoryStatType.EngineLoading, GetAvailableTextureMemory());
        this.cameraBinding = new SegmentEmitter(this, options.showTrails);
        // The static flag makes the initial texture-memory figure get recorded by the first
        // instance only.
        if (FirstInstanceLoaded)
        {
            DiagnosticsInfo.RecordMemory(MemoryStatType.InitialTextureMem, GetAvailableTextureMemory());
            FirstInstanceLoaded = false;
        }
        this.renderOptions = options;
        this.presentFrame = options.showStatus;
        String dia;
        if (!CheckCapabilities(out dia))
        {
            throw new SlimCapsNotSupportedException("GPU capability issues found!" + Environment.NewLine + dia);
        }
        // Registers OutOfVideoMemory with AlwaysIgnore, so that SlimDX does not raise an exception
        // for that result code.
        Configuration.AddResultWatch(SlimDX.Direct3D9.ResultCode.OutOfVideoMemory, ResultWatchFlags.AlwaysIgnore);
        // Must precede InitializeResources, which reads BloomMode, MotionBlur, MipMapping and
        // Shadows from the quality.
        this.SetGraphicsQuality(quality);

        // Must also precede InitializeResources, which passes these settings to
        // UpdateTailSettings.
        globalSettings = settings;

        InitializeResources(renderingControl);
        this.renderPipeline.SetEnvironment(environment);
    }


    private static bool FirstInstanceLoaded = true;
    
    public ScreenshotFacility GetScreenshotFacility()
    {
        return this.screenshotFacility;
    }

    private void SetScreenshotFacility(ScreenshotFacility facility)
    {
        this.screenshotFacility = facility;
    }


    private void SetHideSky(bool hide)
    {
        this.renderPipeline.hideSky = hide;
    }

    public ZalraLix.Graphics.GraphicsQuality GetGraphicsQuality()
    {
        return this.graphicsQuality;
    }

    public void SetGraphicsQuality(ZalraLix.Graphics.GraphicsQuality quality)
    {
        this.graphicsQuality = quality;
    }

    public Vector3 GetCameraPosition()
    {
        return this.Renderer.CurrentCamera.Position;
    }

    public Vector3 GetCameraDirection()
    {
        return this.Renderer.CurrentCamera.Direction;
    }

    public Vector3 GetCameraUp()
    {
        return this.Renderer.CurrentCamera.WorldUpVector;
    }

    /// <summary>
    /// True while the batch holds any particle or any one-shot renderable is waiting for the next
    /// frame.
    /// </summary>
    public bool HasPendingEffects()
    {
        return this.particleBatch.Count > 0 || this.pendingRenderables.Count > 0;
    }

    public float GetDefaultOffset()
    {
        return 0.0f;
    }

    /// <summary>
    /// Adds one message for each missing requirement. The check passes only when no message was
    /// added, because the messages are joined into issues.
    /// </summary>
    private bool CheckCapabilities(out string issues)
    {
        issues = string.Empty;
        List<string> problems = new List<string>();
        if (this.Device.Capabilities.VertexShaderVersion < new Version("2.0"))
        {
            problems.Add(string.Format("Vertex shader(s) need at least v2.0, shader version: {0}",
                                      this.Device.Capabilities.VertexShaderVersion));
        }
        if (this.Device.Capabilities.PixelShaderVersion < new Version("2.0"))
        {
            problems.Add(string.Format("Pixel shader(s) need at least v2.0, shader version: {0}",
                                      this.Device.Capabilities.PixelShaderVersion));
        }
        // Tests bit 1048576 of the fixed-function vertex format caps; when that bit is clear, a
        // problem is recorded.
        if (((int)this.Device.Capabilities.FVFCaps & 1048576) == 0)
        {
            problems.Add("Pixel size shader(s) needed.");
        }
        if (!this.Device.Capabilities.DeclarationTypes.Has<DeclarationTypeCaps>(
                                                                                DeclarationTypeCaps.Half2))
        {
            problems.Add(string.Format(
                                      "DeclarationTypeCaps.Half2 capability needed 2 successfully create range finder vertex declaration, Capabilities.DeclarationType: {0}",
                                      this.Device.Capabilities.DeclarationTypes));
        }
        // Every message is followed by a newline, so a failing result always ends with
        // Environment.NewLine, for example "A" + NewLine + "B" + NewLine for two problems.
        for (int index = 0; index < problems.Count; index++)
        {
            issues = issues + problems[index] + Environment.NewLine;
        }
        return issues == string.Empty;
    }

    /// <summary>
    /// Each action runs once, at the end of the next RenderFrame, and the list is then cleared.
    /// </summary>
    private readonly List<Action> postRenderActions = new List<Action>();

    public void AddPostRenderAction(Action action)
    {
        this.postRenderActions.Add(action);
    }
    /// <summary>
    /// Filled once from renderOptions.GetPasses during initialisation and drawn at the end of every
    /// frame.
    /// </summary>
    private readonly System.Collections.Generic.List<LabelBase> labels = new System.Collections.Generic.List<LabelBase>();

    /// <summary>
    /// Sets fixed device state and then creates the scene components in dependency order. The
    /// billboard textures come before the compositor, which needs the trail, spark and smoke
    /// textures; the compositor comes before the particle batch, which wraps it.
    /// </summary>
    private void InitializeResources(ZalraLix.UI.RenderingControl uiRenderControl)
    {
        this.currentTarget = this.Renderer.BackBuffer;
        this.OnDeviceReset(null, EventArgs.Empty);
        this.Renderer.SetState(LightingState.None);
        // Depth reads and writes start disabled, and culling is off; later passes choose their own
        // depth state.
        this.Renderer.SetState(new DepthBufferState(false, false));
        this.Renderer.SetState(CullState.None);
        // Sampler 0 uses border addressing with linear min and mag filtering.
        this.Device.SetSamplerState(0, SamplerState.AddressU, TextureAddress.Border);
        this.Device.SetSamplerState(0, SamplerState.AddressV, TextureAddress.Border);
        this.Device.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Linear);
        this.Device.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Linear);
        
        // BloomMode.OneOne forces additive bloom. Otherwise screen blending is used when the
        // device reports the queried blend caps, and additive blending is the fallback.
        if (this.graphicsQuality.BloomMode == ZalraLix.Graphics.BloomMode.OneOne)
        {
            this.bloomBlendState = this.additiveBlend;
        }
        else if (this.Device.SupportsAlphaBlending(BlendCaps.InverseDestinationAlpha, BlendCaps.One))
        {
            this.bloomBlendState = this.screenBlend;

        }
        else
        {
           this.bloomBlendState = this.additiveBlend;
        }

        this.billboardTextures = new BillboardTextures(this.Pool, this.Factory);
        this.sceneCompositor = new ParticleCueBuilder(this.Device, this.Pool, this.billboardTextures.TrailTexture, this.billboardTextures.SparkTexture, this.billboardTextures.SmokeTexture,
                          this.graphicsQuality.MotionBlur, renderOptions.showBorders);
        this.overlayRenderer = new OverlayRenderer(uiRenderControl.RenderControl, this.Pool, this.Renderer, this.Factory);
        this.postProcessor = this.Pool.CreatePostProcessor(this.Factory);
        this.screenOffsetShader = new ScreenOffsetShader(this.Pool, true);

        // Scales the tail settings by 0.42 of the viewport height: a 1080-pixel viewport gives
        // 453.6.
        this.sceneCompositor.UpdateTailSettings(this.globalSettings, 0.42 * this.Device.Viewport.Height);
        this.particleBatch = new ParticleBatch(this.sceneCompositor);

        this.SetScreenshotFacility(new ScreenshotFacility(this.Pool, this.Device));

        this.renderPipeline = new SceneBackground(this, this.Renderer, this.Pool, this.Factory, this.graphicsQuality.MipMapping,
                          this.graphicsQuality.Shadows);

        labels.AddRange(renderOptions.GetPasses(new RenderContext(this.Renderer, this.Factory, this.Pool, billboardTextures)));
        this.captionText = this.Pool.CreateText(Utility.GetSuitableFontFor3DDisplay(), 20);

    }

    private void OnDeviceReset(object sender, EventArgs eventArgs)
    {
        
    }

    /// <summary>
    /// Makes a glow of fixed scale 7 on its own timer. The fade value goes into AddBillboard's
    /// float color parameter.
    /// </summary>
    public void AddGlowBillboard(Vector3 position, float fade, Color color)
    {
        var timer = new GlobalTimer();
        this.AddBillboard(timer, position, 7.0f, 7.0f, fade, 3f, billboardTextures.Glow, color, 1f);
    }


    /// <summary>
    /// Hands the emitter to the pipeline's lights only when smoke is enabled in the quality
    /// settings; otherwise the call has no effect.
    /// </summary>
    public void AddSmoke(ParticleEmitter emitter)
    {
        if (this.graphicsQuality.Smoke)
        {
            this.renderPipeline.ApplyLights(emitter);
        }
    }

    /// <summary>
    /// Builds the result on the calling thread if the render thread has not built it yet. It then
    /// stamps the caller's timer on each particle and registers the particles both for drawing and
    /// for the next light update. A failed build leaves an empty list, so nothing is added.
    /// </summary>
    public void AddBuildResult(ITimer timer, DisposableBag result)
    {
        if (result.Resources == null)
        {
            BuildResult(result);
        }
        foreach (Particle trailBatch in result.Resources)
        {
            trailBatch.timer = timer;
        }
        this.particleBatch.AddRange(result.Resources);
        this.renderItems.AddRange(result.Resources.Cast<RenderItem>());
        needsSort = true;
    }

    /// <summary>
    /// Returns the unbuilt bag at once. The bag is built later, either by ProcessBuildQueue or by
    /// AddBuildResult, whichever reaches it first.
    /// </summary>
    internal void EnqueueBuildRequest(ParticleData data, Vector3 origin, out DisposableBag result)
    {
        lock (buildQueue)
        {
            result = new DisposableBag(data, origin);
            buildQueue.Enqueue(result);
        }

    }


    /// <summary>
    /// Builds queued results until about 300 vertices have been used. The lock is held only for the
    /// dequeue, so building never blocks the threads that enqueue.
    /// </summary>
    internal void ProcessBuildQueue()
    {
        int maxToAdd = 300;
        do
        {
            DisposableBag result;
            lock (buildQueue)
            {
                // Breaking here leaves the loop at once, even if the budget is not used up.
                if (buildQueue.Count == 0) break;
                result = buildQueue.Dequeue();
            }
            // BuildResult clears Owner after building, so a bag already built through
            // AddBuildResult is skipped. The continue in a do-while jumps to the budget test, and
            // skipped entries do not reduce the budget.
            if (result.Owner == null)
            {
                continue;
            }
            BuildResult(result);
            // Budget example: builds of 120 and then 200 vertices leave 180 and then -20, so the
            // loop stops after the second build.
            foreach (Particle trailBatch in result.Resources)
            {
                maxToAdd -= trailBatch.GetUsedVertexCount();
            }
        } while (maxToAdd > 0);
    }

    /// <summary>
    /// Builds each bag at most once, because a non-null Resources list marks it as built.
    /// </summary>
    private void BuildResult(DisposableBag result)
    {
        if (result.Resources != null)
        {
            return;
        }
        needsSort = true;
        var particles = new System.Collections.Generic.List<Particle>();
        // The empty list is assigned before EmitCues so the compositor fills it in place.
        result.Resources = particles;
        var success = this.sceneCompositor.EmitCues(null, particles, result.Owner, result.Origin, result);
        if (!success)
        {
            // On failure, any partly filled output is replaced with an empty list so callers add
            // nothing, and the frame reports the failure.
            result.Resources = new System.Collections.Generic.List<Particle>();
            this.buildFailed = true;
        }
        // Cleared on success and on failure alike; this is what makes the build queue skip the
        // bag.
        result.Owner = null;
    }

    /// <summary>
    /// Disposes every particle before emptying the batch. Billboards and pending renderables are
    /// left untouched.
    /// </summary>
    public void ClearRenderQueue()
    {
        foreach (Particle particle in this.particleBatch)
        {
            particle.Dispose();
        }
        this.particleBatch.Clear();
    }

    /// <summary>
    /// Adds the billboard to the persistent billboard list for drawing and to renderItems, so that
    /// it feeds the lights in the next frame.
    /// </summary>
    private void AddBillboard(ITimer timer, Vector3 position, float scale,
                     float maxScale, float color, float decrease, Billboard billboard, Color col, float alpha)
    {
        BillboardObject billboardObject = new BillboardObject(timer, billboard, scale, maxScale,
                              color, decrease, position,
                              Matrix.Identity, alpha, col);
        billboardObjects.Add(billboardObject);
        renderItems.Add(billboardObject);
    }

    /// <summary>
    /// Uses the flare texture in white, with fixed values of 0.11 for color, 1 for decrease and 1
    /// for alpha.
    /// </summary>
    public void AddTransformedBillboard(ITimer timer, Vector3 position, Matrix transform, float scale, float maxScale)
    {
        var billboardObject = new BillboardObject(timer, billboardTextures.Flare, scale, maxScale, 0.11f, 1f, position, transform, 1f, Color.White);
        this.billboardObjects.Add(billboardObject);
        this.renderItems.Add(billboardObject);
    }

    /// <summary>
    /// Draws the particle batch, then the optional particle field, then the billboards. Deferred
    /// draws go into the given list. Billboards read depth only when the pipeline requires depth
    /// and antialiasing.
    /// </summary>
    private void RenderParticles(bool writeToDepthBuffer, bool renderBatch, bool renderBillboards, DepthSortedList entries)
    {
        if (renderBatch)
        {
            this.particleBatch.Render(this.Renderer, writeToDepthBuffer, this.customTargetParticles, entries, this.renderPipeline.RequiresDepthAndAA());
            if (this.particleField != null)
            {
                this.particleField.Draw();
            }
        }
        if (renderBillboards)
        {
            this.billboardObjects.RenderAll(this.Renderer, entries,
                                                 this.renderPipeline.RequiresDepthAndAA()
                                                     ? SlimEngine.DepthBufferState.Read
                                                     : SlimEngine.DepthBufferState.None);
        }
    }

    /// <summary>
    /// Bloom runs only if something that glows exists: at least one particle or billboard.
    /// </summary>
    private bool HasBloomContent()
    {
        return this.particleBatch.Count > 0 || this.billboardObjects.Count > 0;
    }

    /// <summary>
    /// Copies the source onto the current target without an effect, using the given blend.
    /// </summary>
    private void BlendToTarget(IRenderTarget source, AlphaBlendState blendState)
    {
        this.postProcessor.Transfer(source, this.currentTarget, null, blendState);
    }


    public string GetDebugInfo()
    {
        return this.sceneCompositor.vertexPool.GetDebugInfo();
    }

    /// <summary>
    /// Lock-free update: combine with the value read, then swap it in only if the field still holds
    /// that value, retrying when another thread changed it in between.
    /// </summary>
    public void AddPostRenderHandler(Action<IRenderTarget> handler)
    {
        Action<IRenderTarget> action1;
        Action<IRenderTarget> action2 = this.postRenderHandlers;
        do
        {
            action1 = action2;
            Action<IRenderTarget> combined = (Action<IRenderTarget>)Delegate.Combine(action1, handler);
            action2 = Interlocked.CompareExchange(ref this.postRenderHandlers, combined, action1);
        } while (action2 != action1);
    }

    /// <summary>
    /// Same compare-and-swap loop as AddPostRenderHandler. Delegate.Remove leaves the list
    /// unchanged if the handler is absent.
    /// </summary>
    public void RemovePostRenderHandler(Action<IRenderTarget> handler)
    {
        Action<IRenderTarget> action1;
        Action<IRenderTarget> action2 = this.postRenderHandlers;
        do
        {
            action1 = action2;
            Action<IRenderTarget> combined = (Action<IRenderTarget>)Delegate.Remove(action1, handler);
            action2 = Interlocked.CompareExchange(ref this.postRenderHandlers, combined, action1);
        } while (action2 != action1);
    }

    public void AddCues(ZalraLix.Cue3DCollection cues)
    {
        this.renderPipeline.SetCues(cues);
    }

    /// <summary>
    /// Draws one complete frame in a fixed order: background, bloom, one-shot renderables,
    /// particles and sorted entries, overlays, labels, text, timed objects. It then runs the
    /// post-render actions and ends the frame. renderingIssue reports a lost device and
    /// buildFailure reports a failed particle build.
    /// </summary>
    public void RenderFrame(ViewSettings viewSettings, double elapsed, bool firstPipelineFlag, bool secondPipelineFlag, out bool renderingIssue, out bool buildFailure)
    {
        this.buildFailed = false;
        this.sortedEntries.ClearEntries();
        FrameBenchmark.instance.OnStartTask("Preperation");

        // Builds queued bags ahead of time, so that later AddBuildResult calls find them ready
        // instead of building on the caller's thread.
        this.ProcessBuildQueue();
        if (this.particleField != null)
        {
            this.particleField.AdvanceBuffers();
        }
        FrameBenchmark.instance.OnStartTask("Setup");
        this.currentTarget.ActivateAndClear(Color.Black);
        this.Renderer.Begin();

        base.Frame(elapsed);
        this.particleBatch.UpdateAll();
        // Insertion sort is cheap on a list that is nearly in order already, as the batch usually
        // is between frames.
        if (this.needsSort)
        {
            SlimEngine.SlimUtility.InsertionSort<Particle>(this.particleBatch, new DistanceComparer(this.Renderer.CurrentCamera.Position));
            this.needsSort = false;
        }

        
        List<CueItem> list =
            this.renderItems.Select(item => (CueItem)item.Shape()).ToList();
        this.renderPipeline.UpdateLights(list, (float)elapsed);
        this.renderItems.Clear();
        // The grid's lights go to the pipeline only when the grid is shown; otherwise an empty
        // list is passed.
        this.renderPipeline.Render(this.GetCameraPosition(), firstPipelineFlag, secondPipelineFlag, renderOptions.showGrid ? this.overlayRenderer.GetLights().Cast<LightSource>().ToList() : new List<LightSource>(), (float) elapsed, sortedEntries);
        this.Renderer.ResetAllRedundancyChecksHack();
       

        // Bloom pyramid: six levels at 1/2, 1/4, 1/8, 1/16, 1/32 and 1/64 of the target size,
        // since the loop stops at the shorter array. Level 0 draws the glowing content and each
        // later level downsamples the previous one. Levels whose threshold is above zero, from 1/8
        // on, are filtered and blended onto the current target.
        if (HasBloomContent() && this.graphicsQuality.Bloom && !customTargetActive)
        {
            float[] clips = new float[] { 2, 4, 8, 16, 32, 64 };
            float[] thresholds = new float[] { 0f, 0f, 0.3f, 0.4f, 0.5f, 0.65f, 0.75f};

            // Starts from a full-size target so that every level, including the first, can free
            // its predecessor the same way.
            PPRenderTarget current = this.postProcessor.GetRenderTarget(this.currentTarget.Size);
            for (int i = 0; i < Math.Min(clips.Length, thresholds.Length); i++)
            {
                // For 1920×1080 the sizes are 960×540, 480×270, 240×135, 120×67, 60×33 and 30×16.
                // A side that truncates to 0 ends the chain early.
                Size size = new Size((int) (this.currentTarget.Size.Width*(1f/clips[i])),(int) (this.currentTarget.Size.Height*(1f/clips[i])));
                if (size.Height == 0 || size.Width == 0)
                {
                    break;
                }

                PPRenderTarget storage1 = this.postProcessor.GetRenderTarget(size);
                PPRenderTarget storage2 = this.postProcessor.GetRenderTarget(size);
                PPRenderTarget newRenderTarget = this.postProcessor.GetRenderTarget(size);
                if (i == 0)
                {

                    // Only the first level draws actual content: particles with depth writes,
                    // billboards, and the gathered bloom entries. The post-render handlers then
                    // get this source target.
                    newRenderTarget.RT.ActivateAndClear(Color.Black);
                    this.bloomEntries.ClearEntries();
                    this.RenderParticles(true, true, true, this.bloomEntries);
                    this.bloomEntries.RenderSorted(Renderer);
                    ZalraLix.ExtensionMethodsShared.Fire(this.postRenderHandlers,newRenderTarget.RT);
                }
                else
                {
                    this.postProcessor.Transfer(current.RT, newRenderTarget.RT, null, AlphaBlendState.None);
                }
                // The previous level has been read by now, so it is freed and this level becomes
                // the source for the next.
                current.Free();
                current = newRenderTarget;
                if (thresholds[i] > 0f)
                {
                    // Two passes at this level's threshold, technique A into storage1 and
                    // technique B into storage2. The second result is blended onto the current
                    // target with the chosen bloom blend.
                    this.screenOffsetShader.GetOffsetParameter().Set(thresholds[i]);
                    this.screenOffsetShader.Apply(newRenderTarget.RT.Size);
                    this.screenOffsetShader.SetTechniqueA();
                    this.postProcessor.Transfer(newRenderTarget.RT, storage1.RT, this.screenOffsetShader.GetEffect(), AlphaBlendState.None);
                    this.screenOffsetShader.SetTechniqueB();
                    this.postProcessor.Transfer(storage1.RT, storage2.RT, this.screenOffsetShader.GetEffect(), AlphaBlendState.None);
                    this.BlendToTarget(storage2.RT, this.bloomBlendState);
                }
                // Scratch targets are returned to the pool at every level; the last level's target
                // is freed after the loop.
                storage1.Free();
                storage2.Free();
            }
            current.Free();
        }
        // Reactivates the current target, because the bloom passes drew into pooled targets.
        this.currentTarget.Activate();
        foreach (IRenderable renderable in this.pendingRenderables)
        {
            renderable.Render(this.Renderer);
        }
        this.pendingRenderables.Clear();

        // Resets the renderer's cached state so the following draws set their state afresh.
        this.Renderer.ResetMaterialHack();
        this.Renderer.ResetAllRedundancyChecksHack();
        // The main particle pass writes no depth and defers entries into sortedEntries. Those
        // entries are then sorted by distance to the camera and drawn together with the pipeline's
        // entries.
        this.RenderParticles(false, true, true, this.sortedEntries);
        this.sortedEntries.SortByDistance(GetCameraPosition());
        foreach (DrawEntry renderableObject in this.sortedEntries)
        {
            renderableObject.Renderable.Render(this.Renderer);
        }
        this.extraObjects.RenderAll(this.Renderer, this.sortedEntries,
                                             this.renderPipeline.RequiresDepthAndAA()
                                                 ? SlimEngine.DepthBufferState.Read
                                                 : SlimEngine.DepthBufferState.None);
        this.renderPipeline.OnTick((float) elapsed);
        if (renderOptions.showGrid)
        {
            this.overlayRenderer.Render(viewSettings, this.Renderer);
        }
        foreach (LabelBase renderableObject in this.labels)
        {
            renderableObject.Render(this.Renderer);
        }

        // Caption at (13,13) and the optional statistics line at (13,40), both in dark gray.
        if (viewSettings.Caption != string.Empty)
        {
            BillboardHandle.DrawText(this.captionText, new Vector2(13, 13),
                           viewSettings.Caption, Color.DarkGray);
        }
        if (this.showStatistics)
        {
            BillboardHandle.DrawText(this.captionText, new Vector2(13, 40),
                           this.FramesPerSecond.ToString("F1") + " fps, " + this.GetDebugInfo(), Color.DarkGray);
        }

        // Each timed object is drawn before it counts down. A value of 1 is drawn once, reaches 0
        // and is disposed; -1 never changes, so that object stays. The filter below then removes
        // the disposed objects.
        foreach (TimedSceneObject timedObject in this.timedObjects)
        {
            timedObject.sceneObject.Render(this.Renderer);
            if (timedObject.framesLeft > 0)
            {
                timedObject.framesLeft--;
            }
            if (timedObject.framesLeft == 0)
            {
                timedObject.Dispose();
            }
        }
        if (this.timedObjects.Count > 0)
        {
            this.timedObjects = this.timedObjects.Where(item => !(item.framesLeft == 0)).ToList<TimedSceneObject>();
        }
        FrameBenchmark.instance.OnStartTask(ResourceStrings.DecodeString(-412310456));
        // Actions run after all drawing but before the frame ends, and each runs only once.
        foreach (Action action in postRenderActions)
        {
            action();
        }
        postRenderActions.Clear();
        if (this.presentFrame)
        {
            this.Renderer.End();
        }
        else
        {
            this.Renderer.EndWithoutPresent();
        }
        // A lost device is reported to the caller rather than handled here.
        if (this.Device.IsLost())
        {
            renderingIssue = true;
        }
        else
        {
            renderingIssue = false;
        }
        buildFailure = this.buildFailed;
    }

    /// <summary>
    /// Adds the cue and flags a sort when the compositor returns one. When it returns null, the
    /// compositor's own out flag becomes the result.
    /// </summary>
    internal bool TryAddTrail(ITimer timer, NewTail newtail, float scale, BallisticSimulator simulator)
    {
        bool b;
        Particle r = this.sceneCompositor.CreateSingleTailCue(timer, newtail, scale, simulator, null, out b);
        if (r == null)
            return b;
        particleBatch.Add(r);
        this.needsSort = true;
        return true;
    }

    /// <summary>
    /// Each of the four billboard values is jittered on its own by a factor from 0.9 to 1.1. A
    /// scale of 10 gives a size of 9–11 and a max scale of 1.53–1.87. Without a tint, the color is
    /// a near-white (255,249,244).
    /// </summary>
    internal void AddRandomSparks(ITimer timer, Vector3 position, float scale, float fade, Color? tint)
    {
        var baseScale = scale;
        var alpha = 1f;
        this.AddBillboard(timer, position, baseScale*MyRandom.GetFloat(0.9f, 1.1f),
                          baseScale*0.17f*MyRandom.GetFloat(0.9f, 1.1f),
                          fade*MyRandom.GetFloat(0.9f, 1.1f), 0.81f*MyRandom.GetFloat(0.9f, 1.1f),
                          this.billboardTextures.Glow, (!tint.HasValue)
                                            ? Color.FromArgb(0xff, 0xf9, 0xf4)
                                            : tint.Value, alpha);
    }

    /// <summary>
    /// The renderable is drawn once in the next frame and then dropped.
    /// </summary>
    internal void AddRenderable(IRenderable renderable)
    {
        this.pendingRenderables.Add(renderable);
    }

    /// <summary>
    /// Queues the billboard for one frame only if it lies strictly closer to the camera than
    /// maxDistance.
    /// </summary>
    internal void AddBillboardIfNear(Billboard billboard, float maxDistance)
    {
        if ((this.GetCameraPosition() - billboard.BPosition).Length() < maxDistance)
        {
            this.pendingRenderables.Add(billboard);
        }
    }

    /// <summary>
    /// Disposes each owned component that exists before disposing the base device. Several fields
    /// are nulled so later access fails visibly.
    /// </summary>
    public override void Dispose()
    {
        if (this.renderPipeline != null)
        {
            this.renderPipeline.Dispose();
        }
        if (this.GetScreenshotFacility() != null)
        {
            this.GetScreenshotFacility().Dispose();
        }
        if (this.sceneCompositor != null)
        {
            this.sceneCompositor.Dispose();
        }
        this.sceneCompositor = null;
        if (this.overlayRenderer != null)
        {
            this.overlayRenderer.Dispose();
        }
        this.overlayRenderer = null;
        if (this.surfacePool != null)
        {
            this.surfacePool.Dispose();
        }
        this.surfacePool = null;
        base.Dispose();
    }

    /// <summary>
    /// Clears the render items, particles, billboards, lights and vertex pool. Pending renderables,
    /// timed objects and labels remain.
    /// </summary>
    internal void ResetScene()
    {
        this.renderItems.Clear();
        this.particleBatch.ClearAll();
        this.billboardObjects.ClearAll();
        this.renderPipeline.ResetLights();
        this.sceneCompositor.vertexPool.Reset();
    }

    /// <summary>
    /// Applies a y-axis scale of -1 through the camera's additional scale matrix when
    /// flipYForNormals is set.
    /// </summary>
    internal void SetCamera(Vector3 position, Vector3 target, float fovY, bool flipYForNormals)
    {
        this.Renderer.CurrentCamera.VerticalFov = fovY;
        this.Renderer.CurrentCamera.SetParameters(position, target);
        this.Renderer.CurrentCamera.AdditionalScaleMatrix = flipYForNormals
                                                                ? Matrix.Scaling(1.0f, -1f, 1f)
                                                                : Matrix.Identity;
    }

    /// <summary>
    /// Encodes the current target to PNG and decodes it into a bitmap, then copies that onto a new
    /// bitmap of the same size and format so the result does not depend on the stream, which is
    /// disposed in finally. On a lost device it returns null straight from the try block, so the
    /// state reset after finally runs only after a successful capture.
    /// </summary>
    internal void CaptureScreenshot(out Bitmap gotImage)
    {
        DataStream dataStreamSimulationFrame = Surface.ToStream(this.currentTarget.Surface, ImageFileFormat.Png);

        try
        {
            if (Result.Last.Code == SlimDX.Direct3D9.ResultCode.DeviceLost.Code)
            {
                gotImage = null;
                return;
            }

            if (dataStreamSimulationFrame == null)
            {
                throw new InvalidOperationException("Error taking screenshot: " + Result.Last.Name +
                                                    " Code: " + Result.Last.Code + " Description: " +
                                                    Result.Last.Description);
            }

            gotImage = (Bitmap)Bitmap.FromStream(dataStreamSimulationFrame);
            Bitmap bmp = new Bitmap(gotImage.Width, gotImage.Height, gotImage.PixelFormat);
            using (System.Drawing.Graphics gfx = System.Drawing.Graphics.FromImage(bmp))
            {
                gfx.DrawImage(gotImage, 0, 0, gotImage.Width, gotImage.Height);
            }

            gotImage = bmp;
        }
        finally{
            if (dataStreamSimulationFrame != null)
                dataStreamSimulationFrame.Dispose();
        }
        // Switches drawing back to the back buffer, shows the sky again, re-enables bloom and
        // presenting, and ends custom-target particle mode.
        this.RestoreBackBuffer();
        this.SetHideSky(false);
        this.customTargetActive = false;
        this.presentFrame = true;
        this.customTargetParticles = false;
    }

    /// <summary>
    /// Redirects rendering to an offscreen target for a capture. The camera is attached to the
    /// camera binding first; a null camera throws. The target is created on the first call only, so
    /// later calls reuse the first size.
    /// </summary>
    internal void BeginCustomTarget(Size size, ZalraLix.Camera_System.Camera camera)
    {
        if (camera == null)
        {
            throw new ArgumentNullException(ResourceStrings.DecodeString(-412310502));
        }
        camera.Attach(cameraBinding);
        if (this.customTarget == null)
        {
            this.customTarget = this.Pool.CreateRenderTarget(size.Width, size.Height, false, MultisampleType.None, 0, Usage.None, SlimDX.Direct3D9.Pool.Default);
        }
        this.SetRenderTarget(this.customTarget);
        // Hides the sky, disables bloom through customTargetActive, switches particles to
        // custom-target mode and holds presenting until CaptureScreenshot.
        this.SetHideSky(true);
        this.customTargetActive = true;
        this.customTargetParticles = true;
        this.presentFrame = false;
    }

    /// <summary>
    /// Creates the secondary target once, using the device's multisample type and quality, and
    /// switches drawing to it.
    /// </summary>
    internal void BeginSecondaryTarget(int w, int h)
    {
        if (this.secondaryTarget == null)
        {
            this.secondaryTarget = this.Pool.CreateRenderTarget(w, h, true, this.Device.PresentParameters.Multisample,
                                                    this.Device.PresentParameters.MultisampleQuality, Usage.None,
                                                    SlimDX.Direct3D9.Pool.Default);
        }
        this.SetRenderTarget(this.secondaryTarget);
    }

    /// <summary>
    /// Resizes the viewport to the target and stops presenting, since the frame no longer goes to
    /// the back buffer.
    /// </summary>
    protected void SetRenderTarget(IRenderTarget target)
    {
        this.currentTarget = target;
        this.presentFrame = false;
        this.Device.Viewport = new SlimDX.Direct3D9.Viewport(0, 0, this.currentTarget.Size.Width, this.currentTarget.Size.Height);

    }

    /// <summary>
    /// Renders the text in white at font size 200 into a transparent bitmap of the measured size.
    /// The bitmap is encoded to BMP bytes, loaded as a texture and shown in the bottom-left corner.
    /// Empty text draws nothing.
    /// </summary>
    public void RenderTextSprite(string text, bool lingeringFor1Frame)
    {
        if (text.Length == 0)
        {
            return;
        }
        using (Font font = new Font(Utility.GetSuitableFontFor3DDisplay(), 200))
        {
            Size size = TextRenderer.MeasureText(text, font);
            using (Bitmap bitmap = new Bitmap(size.Width, size.Height))
            {
                using (System.Drawing.Graphics graph = System.Drawing.Graphics.FromImage(bitmap))
                {
                    Color color = Color.Transparent;
                    graph.Clear(color);
                    TextRenderer.DrawText(graph, text, font, Point.Empty, Color.White, color);
                }
                byte[] buffer;
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Bmp);
                    buffer = memoryStream.ToArray();
                }
                this.DrawTextureCorner(this.Pool.LoadTexture(buffer, true), ScreenCorner.LeftBottom, lingeringFor1Frame);
            }
        }
    }

    /// <summary>
    /// Places a textured quad in clip space, where x and y run from -1 to 1. Its width follows the
    /// texture's aspect and its height follows the screen's, and the larger side is capped at 0.5.
    /// Example with a 400×100 texture on a 16:9 screen: width 1.2 and height 0.533 shrink by 0.417
    /// to 0.5 and 0.222. The y position is then -1 + 0.111 + 0.089 = -0.8.
    /// </summary>
    internal void DrawTextureCorner(DXTexture texture, ScreenCorner corner, bool lingeringFor1Frame)
    {
        float baseSize = 0.3f;
        float maxSize = 0.5f;
        float margin = 0.05f;
        SlimDX.Direct3D9.Viewport viewport = Device.Viewport;
        float screenAspect = viewport.Width/(float) Device.Viewport.Height;
        float physWidth = baseSize*(texture.SourceImageSize.Width/(float) texture.SourceImageSize.Height);
        float physHeight = baseSize*screenAspect;
        float direction = 1f;
        float verticalShift = 0f;
        float largest = Math.Max(physWidth, physHeight);
        if (largest > maxSize)
        {
            float shrink = maxSize/largest;
            physWidth *= shrink;
            physHeight *= shrink;
        }
        // In showTrails mode the height is negated and the position is mirrored and shifted. In
        // the example above y becomes (-1 − 0.111 + 0.089) × -1 − 0.222 = 0.8.
        if (renderOptions.showTrails)
        {
            verticalShift = -physHeight;
            physHeight *= -1f;
            direction = -1f;
        }
        PositionTextured[] vertices =
            GeometryFactory.CreateRectangleVertices<PositionTextured>(physWidth, physHeight, 1f, true, true);
        float verticalPosition = (-1f + (physHeight*0.5f) + (margin*screenAspect))*direction + verticalShift;
        // Left bottom gives x = -1 + w/2 + margin/aspect, which is -0.722 in the example; right
        // bottom negates it. Any other corner throws NotImplementedException.
        if (corner == ScreenCorner.LeftBottom)
        {
            GeometryHelper.Translate(vertices,
                                     new Vector3((-1f + (physWidth*0.5f)) + (margin/screenAspect), verticalPosition, 0f));
        }
        else if (corner == ScreenCorner.RightBottom)
        {
            GeometryHelper.Translate(vertices,
                                     new Vector3(-((-1f + (physWidth*0.5f)) + (margin/screenAspect)), verticalPosition, 0f));
        }
        else
        {
            throw new NotImplementedException("Notification position: " + corner);
        }
        List<TimedSceneObject> msgs = timedObjects;
        TimedSceneObject item = new TimedSceneObject();
        item.sceneObject =
            new SceneObject(Pool.CreateGeometry(vertices, Usage.WriteOnly, PrimitiveType.TriangleStrip),
                            new ComplexMaterial(texture, new AlphaBlendState(true, Blend.SourceAlpha, Blend.InverseSourceAlpha)),
                            Matrix.Identity, true);
        // One frame if lingeringFor1Frame is set; otherwise -1, which RenderFrame never counts
        // down.
        item.framesLeft = lingeringFor1Frame ? 1 : -1;
        msgs.Add(item);
    }

    private void RestoreBackBuffer()
    {
        this.currentTarget = this.Device.BackBuffer;
    }

    /// <summary>
    /// Copies the current target into a pooled system-memory buffer. The pool is sized once, from
    /// the target current at the first call.
    /// </summary>
    internal CapturedFrame CaptureFrame()
    {
        if (this.surfacePool == null)
        {
            this.surfacePool = new SurfacePool(this.currentTarget.Size, this.currentTarget.Format, this.Device);
        }
        CapturedFrameBuffer frame = this.surfacePool.Acquire();
        this.GetScreenshotFacility().CopyScreenshotToSystemMemory(this.currentTarget, frame.Data);
        frame.MarkReady();
        return frame;
    }

    internal void SetEnvironment(ZalraLix.Graphics.FWEnvironment environment)
    {
        this.renderPipeline.SetEnvironment(environment);
    }

    internal void ResetMaterials()
    {
        this.Renderer.ResetMaterialHack();
    }

    /// <summary>
    /// From now on RenderFrame advances this field's buffers before drawing and draws it along with
    /// the particle batch.
    /// </summary>
    internal void CreateDeferredPass()
    {
        this.particleField = new ParticleField(this);
    }

    /// <summary>
    /// Sums the used vertex counts of the particles that are still alive, the same measure
    /// ProcessBuildQueue budgets with.
    /// </summary>
    internal int GetTotalBuildCost()
    {
        int num = 0;
        foreach (Particle trailBatch in this.particleBatch)
        {
            if (trailBatch.IsAlive)
            {
                num += trailBatch.GetUsedVertexCount();
            }
        }
        return num;
    }

    /// <summary>
    /// The emitter is added to renderItems only, so it contributes one random green light to the
    /// next frame and is not drawn.
    /// </summary>
    internal void AddSparkleEmitter()
    {
        var emitter = new SparkleEmitter();
        this.renderItems.Add(emitter);
    }

    internal void ClearPipelineCaches()
    {
        this.renderPipeline.ResetLights();
    }

    internal long GetCacheBytes()
    {
        return this.sceneCompositor.vertexPool.GetTotalBytes();
    }

    internal long GetAvailableTextureMemory()
    {
        return this.Device.AvailableTextureMemory;
    }

    /// <summary>
    /// Switches the statistics line (frames per second and vertex buffers) below the caption on or
    /// off.
    /// </summary>
    internal void ToggleStatistics()
    {
        this.showStatistics = !this.showStatistics;
    }

    /// <summary>
    /// Compiles the shaders again, and with them the other pool resources, as after a device reset.
    /// </summary>
    internal void ReloadShaders()
    {
        // Everything in the pool is unloaded before anything is reloaded.
        this.Pool.UnloadAllResources();
        this.Pool.ReloadAllResources();
    }

    internal void ClearTextureCaches()
    {
        this.sceneCompositor.vertexPool.ClearCaches();
    }

    /// <summary>
    /// True when the requested multisampling differs from what the device has active.
    /// </summary>
    internal bool IsMultisamplingChanged(bool multisampling)
    {
        return !(multisampling == this.Device.MultisamplingActive);
    }

    /// <summary>
    /// Pairs a scene object with its remaining frame count; the object is disposed when the count
    /// reaches zero.
    /// </summary>
    private sealed class TimedSceneObject : IDisposable
    {
        public SceneObject sceneObject;

        public int framesLeft = -1;

        #region Implementation of IDisposable

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            ZalraLix.Utility.DisposeAndNull(ref sceneObject);
        }

        #endregion
    }

    /// <summary>
    /// A render item whose Shape gives a green particle at a new random point on each call, within
    /// ±100 on x and z and at a height of 0.01.
    /// </summary>
    private sealed class SparkleEmitter : RenderItem
    {
        private float size = 60f;

        public ScaledParticle
            Shape()
        {
            float x = SlimEngine.MyRandom.GetFloat(-1f, 1f);
            float z = SlimEngine.MyRandom.GetFloat(-1f, 1f);
            return
                new ScaledParticle(new Vector3(x*100f, 0.01f, z*100f), new SlimDX.Color4(System.Drawing.Color.Green), 25f,
                       this.size, 0f, 0f, this.size, this.size, 0f);
        }
    }
}
