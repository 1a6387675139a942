/*
 * Draws each fireworks frame with Direct3D 9 through SlimDX: particle systems, flashes, launch
 * flames, smoke, the 3D GUI, the environment and a bloom post-process. Init loads the textures and
 * billboards and builds the particle factory, post processor and environment. Frame then works
 * through a limited slice of the preload queue, updates and sorts the particle systems, and passes
 * their light to the environment. It next blends a downsampled blur chain onto the current target
 * and draws everything else on top. Particle systems come straight from the factory, or through
 * PreparedParticleSystemhandle objects that are queued under a lock on psQueue and later activated
 * with a timer. Rendering can be redirected to an offscreen target for thumbnails or video, which
 * stops presenting; reverting returns to the device back buffer.
 */
using System;
using System.Collections.Generic;
using SlimDX;
using SlimDX.Direct3D9;
using SlimEngine;
using ZalraLix.UI;
using System.Windows.Forms;
using System.Drawing;
using ZalraLix;
using System.Threading;
using ZalraLix.Graphics;
using ZalraLix.Effect_Simulation;
using ZalraLix.Camera_System;

namespace ZalraLix
{
	public class FWGraphics : SlimGraphics
	{
		/// <summary>
		/// When false, Frame ends the scene with EndWithoutPresent. RedirectToRendertarget and
		/// StartThumbnailRendering clear it, and StopThumbnailRendering sets it again.
		/// </summary>
		bool present;
		private PostProcessor postProcessor;

		//GUI
		Gui3D pyroGui;

		//Smoke
		Graphics.SmokeEngine smokeEngine;

		//blur shader
		BloomShader blurShader;

		//ui reference
		RenderingControl renderingControl;

        private VSParticleSystemFactory psFactory;
		private ParticleSystemsCollection particleSystems;
        /// <summary>
        /// Set whenever systems enter particleSystems, so the next Frame re-sorts them once against
        /// the camera position and then clears the flag.
        /// </summary>
        bool systemsAdded;

		//firework graphics
		MortalObjectCollection<IMortalGraphicsObject> otherBlurredObjects; //firecracker, flashlight,...
		/// <summary>
		/// Rendered last in Frame apart from the watermark; these objects set their own material.
		/// </summary>
		MortalObjectCollection<IMortalGraphicsObject> mortalObjects; //gui objects
		/// <summary>
		/// Filled by RenderBillboard, drawn once in the next Frame and then cleared, so callers
		/// must queue a billboard again every frame it should appear.
		/// </summary>
		List<IRenderable> objectsToRenderOnce;

        DXTexture saluteTexture;
		DXTexture zerlegerTexture;
		Billboard saluteBillboard; //flash
		Billboard zerlegerBillboard; //flash
		Billboard launchBillboard;
        Billboard shellBillboard;
        Billboard subShellBillboard;
		Billboard rocketbillboard;
		Billboard wheelBillboard;
		Billboard wheelScaffoldBillboard;
        Billboard flarebill;
		/// <summary>
		/// The same billboard is handed to Gui3D in Init.
		/// </summary>
		internal Billboard mortar;

        ComplexMaterial shellMaterial;

        DXTexture launchTexture;
        DXTexture shellTexturee;
        DXTexture subShellTexture;
        DXTexture flareTex;

		internal EnvironmentRenderer environment;

        LightCombiner lightCombiner;
        
		/// <summary>
		/// Set while a thumbnail is rendered, so Frame skips the whole bloom chain.
		/// </summary>
		private bool DisableBloom;

        public ScreenshotFacility SF { get; private set; }     

        /// <summary>
        /// Forwards to environment, so it can only be used after Init has created the
        /// EnvironmentRenderer.
        /// </summary>
        private bool IgnoreBackground
        {
            get
            {
                return environment.IgnoreBackground;
            }
            set
            {
                environment.IgnoreBackground = value;
            }
        }

        /// <summary>
        /// Target that Frame clears and draws into, that bloom levels are blended onto, and that
        /// screenshots read. It starts as the renderer's back buffer in Init, changes in
        /// RedirectToRendertarget and returns to the device back buffer in RevertRendertarget.
        /// </summary>
        private IRenderTarget currentRenderTarget;
        /// <summary>
        /// Created by RedirectToRT at the size of its first call; later calls reuse it whatever
        /// width and height they pass.
        /// </summary>
        private IRenderTarget redirectedRenderTarget;

        /// <summary>
        /// Created at the first thumbnail size and reused afterwards, even when a later
        /// StartThumbnailRendering asks for another size.
        /// </summary>
        RenderTarget thumbnailRT;

        /// <summary>
        /// Every access locks on the queue itself, so QueuePreload and ProcessPreloadQueue can run
        /// on different threads.
        /// </summary>
        Queue<PreparedParticleSystemhandle> psQueue;
        GraphicsQuality quality;

        /// <summary>
        /// Control graphics quality and adjust for performance
        /// </summary>
        public GraphicsQuality Quality { get { return quality; } set { quality = value; } }
        Watermark mark;

        AlphaBlendState particleAlpha;
        AlphaBlendState LQpostAlpha;
        AlphaBlendState HQpostAlpha;
        /// <summary>
        /// Chosen in Init from LQpostAlpha or HQpostAlpha; each blurred bloom level is blended onto
        /// the current target with it.
        /// </summary>
        AlphaBlendState postAlpha;

        AlphaBlendState shellAlpha;
        AlphaBlendState flashAlpha;
        AlphaBlendState solidBillboardAlpha;

        DXTexture sparkTexture;

        /// <summary>
        /// Read only by InitMark: together with an unregistered license it makes redirected
        /// rendering create a watermark.
        /// </summary>
        bool videoRenderingMode;

        /// <summary>
        /// globals
        /// </summary>
        private GlobalSettings settings;

        public Vector3 CameraPosition { get { return Renderer.CurrentCamera.Position; } }
        public Vector3 CameraLookDirection { get { return Renderer.CurrentCamera.Direction; } }
        public Vector3 CameraTop { get { return Renderer.CurrentCamera.WorldUpVector; } }

		/// <summary>
		/// Counts particle systems and pending one-shot billboards only; flashes in
		/// otherBlurredObjects do not keep this true.
		/// </summary>
		public bool AnythingActive
		{
			get
			{
				return particleSystems.Count > 0 || objectsToRenderOnce.Count > 0;
			}
		}

        /// <summary>
        /// Fixed at zero, the same height z = 0 that DefaultFiringPlane lies on.
        /// </summary>
        public float MinimumVisibleHeight 
        {
            get { return 0; }
        }

        /// <summary>
        /// Passed to the particle factory and to the environment in Init, so it must be set before
        /// Init; Frame also skips the GUI while it is true.
        /// </summary>
        public bool EffectEditingMode;

        /// <summary>
        /// Returns a ray projected into 3d space from a specified screenpoint.
        /// </summary>
        /// <param name="screenCoordinates">The screenpoint to pick along</param>
        /// <param name="worldMatrix">The world matrix of the object that is to be picked up on.</param>
        /// <returns>A ray that is in the same reference frame as worldMatrix.</returns>
        private Ray GetTransformedRay(System.Drawing.Point screenCoordinates, Matrix worldMatrix)
        {
            // The same screen point at depth 0 and depth 1; unprojecting both gives two points on
            // the pick line, and their normalized difference is the ray direction.
            Vector3 start = new Vector3(screenCoordinates.X, screenCoordinates.Y, 0);
            Vector3 end = new Vector3(screenCoordinates.X, screenCoordinates.Y, 1f);

            Device dev = Renderer.Device;

            Viewport vp = dev.Viewport;

            // Putting worldMatrix in front of view and projection makes the unprojected points
            // come out in that object's space, not in world space.
            Vector3 near = Vector3.Unproject(start, vp.X, vp.Y, vp.Width, vp.Height, vp.MinZ, vp.MaxZ, worldMatrix * Renderer.View * Renderer.Projection);
            
            Vector3 direction = Vector3.Unproject(end, vp.X, vp.Y, vp.Width, vp.Height, vp.MinZ, vp.MaxZ, worldMatrix * Renderer.View * Renderer.Projection) - near;
            
            direction.Normalize();
            Ray ray = new Ray(near, direction);

            return ray;
        }

        private Vector3 UnprojectToFiringPlane(int screenX, int screenY)
        {
            Renderer.Unproject(new Vector3(screenX, screenY, 0));

            // An identity world matrix keeps the ray in world space.
            Ray project = GetTransformedRay(new Point(screenX, screenY), Matrix.Identity);

			Vector3 projectTo;
			// Only the first 10000 units of the ray are tested against the plane, and the hit
			// point is written to projectTo.
			Plane.Intersects(DefaultFiringPlane, project.Position, project.Position + project.Direction * 10000, out projectTo);
		
			return projectTo;
        }



        private Plane DefaultFiringPlane
        {
            // Plane through the origin with normal +Z, that is the plane z = 0; each read builds a
            // new instance.
            get { return new Plane(Vector3.Zero, new Vector3(0, 0, 1)); }
        }

        /// <summary>
        /// Checks capabilities and gives an error if the capabilities are off
        /// </summary>
        /// <returns>true if capabilities are okay</returns>
        private bool CapsOkay(out string message)
        {
            // Each failed requirement adds one line, and the lines are joined with a newline after
            // each. The method returns true only when no line was added; for example, vertex
            // shader 1.1 with pixel shader 1.4 gives one line and false.
            message = String.Empty;
            List<string> lines = new List<string>();

            if (Device.Capabilities.VertexShaderVersion < (new Version("1.1")))
            {
                lines.Add("Vertex Shader must be >=1.1, but is " + Device.Capabilities.VertexShaderVersion);
            }

            if (Device.Capabilities.PixelShaderVersion < (new Version("2.0")))
            {
                lines.Add("Pixel shader must be >=2.0, but is " + Device.Capabilities.PixelShaderVersion);
            }

            if ((Device.Capabilities.FVFCaps & FVFCaps.PointSize) == 0)
            {
                lines.Add("Point Size not supported.");
            }

            for (int i = 0; i < lines.Count; i++)
            {
                message += lines[i] + Environment.NewLine;
            }

            return message == String.Empty;
        }

        /// <summary>
        /// Order matters here. Render states come first, then the choice of postAlpha, textures,
        /// the particle factory, the GUI (which needs the mortar billboard), the post processor and
        /// finally the environment. The alpha blend states must already be set when Init runs,
        /// because the materials and billboards built here take them in.
        /// </summary>
        private void Init(RenderingControl control)
        {
            this.renderingControl = control;

            currentRenderTarget = Renderer.BackBuffer;
            // An empty handler, invoked with no sender.
            FovTrackbar_Scroll(null, EventArgs.Empty);

            Renderer.SetState(LightingState.None);          

            // Both depth-buffer flags are false and culling is off, so triangles facing away are
            // drawn as well.
            Renderer.SetState(new DepthBufferState(false,false));
            Renderer.SetState(CullState.None);


            // Border addressing on sampler 0 makes lookups outside 0..1 return the border color
            // instead of wrapping, so a sprite's edge does not bleed onto the opposite side.
            Device.SetSamplerState(0, SamplerState.AddressU, TextureAddress.Border);
            Device.SetSamplerState(0, SamplerState.AddressV, TextureAddress.Border);

            Device.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Linear);
            Device.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Linear);



            // HQ post alpha needs device support for the InverseDestinationAlpha and One blend
            // factors; otherwise it falls back to LQ, and each outcome is logged.
            if (Quality.BloomMode == BloomMode.LowQuality)
            {
                ErrorHandler.Log("Using LQ post alpha as requested");
                postAlpha = LQpostAlpha;
            }
            else
            {
                if (Device.SupportsAlphaBlending(BlendCaps.InverseDestinationAlpha, BlendCaps.One))
                {
                    postAlpha = HQpostAlpha;
                    ErrorHandler.Log("Using HQ Post Alpha as requested");
                }
                else //HQ not supported - use LQ instead
                {
                    ErrorHandler.Log("Using LQ Post Alpha because HQ is not available on your computer.");
                    postAlpha = LQpostAlpha;
                }
            }

            DXTexture ParticleHaloTexture = Pool.LoadTexture(GlobalSettings.ResourceDirectory + "particle_halo.png");
            DXTexture ParticleCenterTexture = Pool.LoadTexture(GlobalSettings.ResourceDirectory + "particle_center.png");

            shellTexturee = Pool.LoadTexture(GlobalSettings.ResourceDirectory + settings.ShellTexture, true);
            subShellTexture = Pool.LoadTexture(GlobalSettings.ResourceDirectory + "subshell.png", true);
            shellMaterial = new ComplexMaterial(shellTexturee, shellAlpha);

            // Point sprites with the halo as the main texture and the center texture added as a
            // second one; this one material is passed to the factory twice.
            ComplexMaterial particleMaterial = new ComplexMaterial(ParticleHaloTexture, particleAlpha, new PointSpriteState(true));
            
            particleMaterial.MultiTextures.Add(ParticleCenterTexture);

            sparkTexture = Pool.LoadTexture(GlobalSettings.ResourceDirectory + "spark_particle.png");

            psFactory = new VSParticleSystemFactory(Device, Pool, particleMaterial, sparkTexture, particleMaterial, settings, quality.MotionBlur, EffectEditingMode);

            Billboard arrowbill = Factory.CreateBillboard(GlobalSettings.ResourceDirectory+"arrow.png", 12, solidBillboardAlpha, Color.White);
            mortar = Factory.CreateBillboard(GlobalSettings.ResourceDirectory + "mortar.png", 18, solidBillboardAlpha, Color.White);

            this.pyroGui = new Gui3D(control.RenderControl, Renderer, Pool, Factory,mortar, arrowbill);

			zerlegerTexture = Pool.LoadTexture(GlobalSettings.ResourceDirectory+settings.ZerlegerTextur, true);
			saluteTexture = Pool.LoadTexture(GlobalSettings.ResourceDirectory + settings.SalutTextur, true);
			launchTexture = Pool.LoadTexture(GlobalSettings.ResourceDirectory + "launch_flame.png", true);

			saluteBillboard = Factory.CreateBillboard(saluteTexture, 1, flashAlpha);
			saluteBillboard.Alignment = BillboardAlignment.Camera;
            zerlegerBillboard = Factory.CreateBillboard(zerlegerTexture, 1, flashAlpha);
            zerlegerBillboard.Alignment = BillboardAlignment.Camera;


            // Height-to-width ratio of the flame texture, so a rectangle one unit wide keeps its
            // proportions; a 64×256 texture gives 4.
            float launchHeight = launchTexture.Size.Height / (float)launchTexture.Size.Width;
            Geometry<PositionTextured> launchGeo = Factory.CreateRectangle<PositionTextured>(1, launchHeight, 0,true,false);
            
            launchBillboard = Factory.CreateBillboard(launchTexture, launchGeo, 1, launchHeight, flashAlpha, Color.White);

            shellBillboard = Factory.CreateBillboard(shellTexturee, 1, this.shellAlpha);
            shellBillboard.SetGrayColor(0.34f);

            subShellBillboard = Factory.CreateBillboard(subShellTexture, 0.2f, this.shellAlpha);
            subShellBillboard.Alignment = BillboardAlignment.Camera;
            subShellBillboard.SetGrayColor(0.3f);

            postProcessor = Pool.CreatePostProcessor(Factory);
            blurShader = new BloomShader(this.Pool, this.Device, true);

            // Uses the viewport height at this moment; a 720-pixel viewport passes 0.42 × 720 =
            // 302.4.
            psFactory.Init(settings, 0.42 * Device.Viewport.Height);

            particleSystems = new ParticleSystemsCollection(psFactory);

            SF = new ScreenshotFacility(Pool, Device);

        

            // Created last; IgnoreBackground and the checks in Dispose depend on it.
            environment = new EnvironmentRenderer(this, Renderer, Pool, Factory, EffectEditingMode);

        }

        private void FovTrackbar_Scroll(object sender, EventArgs e)
        {
        }

        //return false if system is too far away to make a difference
        private bool AddParticleSystem(ITimer timer, NewParticleSystem system, Vector3 position)
        {
            // The flag is set before the factory call, so the systems are re-sorted even when
            // CreateSystem returns false.
            systemsAdded = true;
            return psFactory.CreateSystem(timer, particleSystems, system, position);
        }

        public void ActivateParticleSystem(ITimer timer, PreparedParticleSystemhandle handle)
        {
            // A handle that the queue has not reached yet is prepared here, synchronously, so
            // activation works whether or not ProcessPreloadQueue has already handled it.
            if (handle.Systems == null)
            {
                PreloadParticleSystem(handle);
            }

            // Preloaded systems were built with a null timer; they get the real one only now.
            foreach (VSParticleSystem sys in handle.Systems)
            {
                sys.timer = timer;
            }

            particleSystems.AddRange(handle.Systems);
            systemsAdded = true;
        }

        internal void QueuePreload(NewParticleSystem particleSystem, Vector3 position, out PreparedParticleSystemhandle handle)
        {
            // The handle is returned at once; its Systems stay null until ProcessPreloadQueue or
            // ActivateParticleSystem builds them.
            handle = new PreparedParticleSystemhandle(particleSystem, position);
            lock (psQueue)
            {
                psQueue.Enqueue(handle);
            }
        }

        internal void ProcessPreloadQueue()
        {
            // Per-call budget of 300 particles. Handles are prepared until the budget is used or
            // the queue is empty, and the last one may overshoot. With handles of 250 and 120
            // particles, the budget goes 300 → 50 → −70 and the loop stops; a third handle waits
            // for the next Frame.
            int particlesLeftToProcess = 300;
            int totalRendered = 0;
            do
            {
                PreparedParticleSystemhandle inProcess = null;

                // The lock covers only the dequeue, so preparing a system runs outside it.
                lock (psQueue)
                {
                    if (psQueue.Count == 0)
                    {
                        // Leaves the do-while loop, not only the lock block.
                        break;
                    }

                    inProcess = psQueue.Dequeue();
                }

                // A null Source means the handle was already prepared, for example by
                // ActivateParticleSystem; such handles are skipped and use none of the budget.
                if (inProcess.Source != null)
                {
                    this.PreloadParticleSystem(inProcess);
                    foreach (var ps in inProcess.Systems)
                    {
                        particlesLeftToProcess -= ps.NrParticles;
                        totalRendered += ps.NrParticles;
                    }
                }
            }
            while (particlesLeftToProcess > 0);
        }

        private bool PreloadParticleSystem(PreparedParticleSystemhandle handle)
        {
            // Non-null Systems marks the handle as prepared, which makes repeated calls cheap.
            if (handle.Systems != null)
            {
                return true; //system is already prepared
            }
            
            //not preloaded - do it!
            systemsAdded = true;
            System.Collections.Generic.List<VSParticleSystem> systems = new List<VSParticleSystem>();
            // Systems is assigned before CreateSystem runs, so after a failed creation later calls
            // still return true with whatever the list holds.
            handle.Systems = systems;
            
            // A null timer; ActivateParticleSystem assigns the real timer later.
            bool success =  psFactory.CreateSystem(null, systems, handle.Source, handle.Position);

            // Clearing Source tells ProcessPreloadQueue to skip this handle if it is still queued.
            handle.Source = null;

            return success;
        }

        public void AddSmoke(ITimer timer, Vector3 position, int amount, bool isOnGround)
        {
            if (isOnGround)
            {
                // Integer halving: 5 becomes 2 and 1 becomes 0, and a result of 0 then adds no
                // smoke.
                amount /= 2;
            }

            if (Quality.Smoke && amount > 0)
            {
                this.smokeEngine.AddExplosionSmoke(timer, position, amount);
            }
        }

        public void ClearParticleSystems()
        {
            // Only particle systems are disposed and removed; flashes in otherBlurredObjects stay,
            // unlike in RemoveAllObjects.
            foreach (var system in particleSystems)
            {
                system.Dispose();
            }

            particleSystems.Clear();
        }

        private void AddFlash(ITimer timer, Vector3 position, float startSize, float endSize, float lifetime, float brightness, Billboard billboard, Color baseColor)
        {
            // Goes into otherBlurredObjects, so the flash feeds both the bloom pass and
            // lightCombiner.
            otherBlurredObjects.Add(new LightFlash(timer, billboard, startSize, endSize, lifetime, brightness, position, Matrix.Identity,true, 1)
            {
                BaseColor = baseColor
            });
        }

        public void AddLaunchFlame(ITimer timer, Vector3 position, Matrix rotationMatrix, float startSize, float endSize)
        {
            // Fixed lifetime of 0.11 and brightness of 1, oriented by rotationMatrix instead of
            // the identity that AddFlash uses.
            otherBlurredObjects.Add(new LightFlash(timer, launchBillboard, startSize, endSize, 0.11f, 1, position, rotationMatrix, false, 1));
        }

        /// <summary>
        /// Called twice per frame, with blurPass true to draw into the bloom source and with false
        /// for the normal pass; blurPass only reaches the particle render.
        /// </summary>
        private void RenderObjectsToBlur(bool blurPass, bool renderParticles, bool renderOtherObjects)
        {
            if (renderParticles)
            {
                particleSystems.Render(Renderer,blurPass);
            }

            if (renderOtherObjects)
            {
                otherBlurredObjects.Render(Renderer);
            }
        }

        private bool ObjectsToBlurExist()
        {
            return particleSystems.Count > 0 || otherBlurredObjects.Count > 0;
        }

        private void Output(IRenderTarget source)
        {
            Output(source, AlphaBlendState.None);
        }

        private void Output(IRenderTarget source, AlphaBlendState alphaBlending)
        {
            // A null shader makes this a plain copy, blended onto currentRenderTarget with the
            // given state.
            postProcessor.Transfer(source, currentRenderTarget, null,alphaBlending);
        }

        public void Frame(CuesToRenderCollection cuesToRender, Choreography cho, double frameTime)
        {
            // Runs before Begin, so the systems prepared here can be activated by callers later.
            ProcessPreloadQueue();

            currentRenderTarget.ActivateAndClear(Color.Black);

            Renderer.Begin();
            Frame(frameTime);

            particleSystems.Update((float)frameTime);

            if (systemsAdded)
            {
                // Insertion sort against the camera position, run only after systems were added.
                SlimUtility.InsertionSort(particleSystems, new ParticleSystemComparer(Renderer.CurrentCamera.Position));
                systemsAdded = false;
            }

            // Gathers light information from the particle systems and flashes; the environment
            // uses it together with the camera position.
            var lightInfos = lightCombiner.Process(particleSystems, otherBlurredObjects);

            environment.Frame(lightInfos,cho, CameraPosition);


            //bloom
            if (ObjectsToBlurExist() && Quality.Bloom && !DisableBloom)
            {
                // Six bloom levels at 1/2 to 1/64 of the target size. blurScales has seven
                // entries, but Math.Min limits the loop to six. Its first two scales are 0, so the
                // 1/2 and 1/4 levels only downsample and add nothing to the output. At 1280×720
                // the levels are 640×360, 320×180, 160×90, 80×45, 40×22 and 20×11.
                float[] divisors = new float[] { 2, 4, 8, 16, 32, 64 };
                float[] blurScales = new float[] { 0, 0, 0.3f, 0.4f, 0.5f, 0.65f, 0.75f };

                // Full-size source that receives the blurred objects on the first pass.
                PPRenderTarget read = this.postProcessor.GetRenderTarget(currentRenderTarget.Size);

                for (int i = 0; i < Math.Min(divisors.Length, blurScales.Length); i++)
                {
                    Size size = new Size((int)(currentRenderTarget.Size.Width * (1f / divisors[i])), (int)(currentRenderTarget.Size.Height * (1f / divisors[i])));

                    PPRenderTarget fetch = this.postProcessor.GetRenderTarget(size);
                    PPRenderTarget tmp = this.postProcessor.GetRenderTarget(size);
                    PPRenderTarget tmp2 = this.postProcessor.GetRenderTarget(size);

                    // Objects are drawn only once, at full size; every later level is downsampled
                    // from the previous one.
                    if (i == 0)
                    {
                        read.RT.ActivateAndClear(Color.Black);
                        this.RenderObjectsToBlur(true, true, true);
                    }
                    // Downsamples into tmp2, frees the old source and makes tmp2 the source of the
                    // next level, forming a chain.
                    postProcessor.Transfer(read.RT, tmp2.RT);
                    read.Free();
                    read = tmp2;

                    if (blurScales[i] > 0)
                    {
                        // Scale and target size must be set before the two separable passes:
                        // horizontal from tmp2 into fetch, then vertical from fetch into tmp.
                        blurShader.Scale.Set(blurScales[i]);
                        this.blurShader.Update(tmp2.RT.Size);

                        //horizontal pass
                        blurShader.ActivateHorizontalBlur();
                        this.postProcessor.Transfer(tmp2.RT, fetch.RT, this.blurShader.Shader);

                        //vertical pass
                        blurShader.ActivateVerticalBlur();
                        this.postProcessor.Transfer(fetch.RT, tmp.RT, this.blurShader.Shader);

                        this.Output(tmp.RT, postAlpha);
                    }

                    // fetch and tmp are freed every iteration, while tmp2 lives on as read; the
                    // last read is freed after the loop, so every GetRenderTarget has a matching
                    // Free.
                    fetch.Free();
                    tmp.Free();
                }
                read.Free();
            }

            //output
            currentRenderTarget.Activate();


            foreach (IRenderable item in objectsToRenderOnce)
            {
                item.Render(Renderer);
            }
            objectsToRenderOnce.Clear();

            // Normal pass drawn over the bloom glow. The draw order is one-shot billboards,
            // particles and flashes, smoke, GUI, mortal objects, watermark.
            RenderObjectsToBlur(false, true, true);

            //render smoke
			if (Quality.Smoke && smokeEngine != null)
			{
				smokeEngine.Render(Renderer);
			}

            //render gui
            if (!EffectEditingMode) 
            {
                pyroGui.Frame(Renderer, cuesToRender);
            }

            //3d objects are responsible for material setting themselves
            mortalObjects.Render(Renderer);
            
            if (mark != null)
            {
                mark.Frame(Renderer);
            }

			if (present)
			{
				Renderer.End();
			}
			else
			{
				Renderer.EndWithoutPresent();
			}
        }

        internal void AddAscentEffect(ITimer timer, NewTail tail, float flightTime, FlightSimulator flight, out bool success)
        {
            // The factory reports through success whether the effect was created.
            VSParticleSystem ps = psFactory.CreateAscentEffect(timer, tail, flightTime, flight, out success);

            particleSystems.Add(ps);
            this.systemsAdded = true;
        }

        internal void AddExplosionFlash(ITimer timer, Vector3 position, float energy,float lifetime)
        {
            float rand = energy;
            // Start size equals energy, end size is 0.17 × energy, and brightness is 0.81. Size,
            // end size, lifetime and brightness each get their own MyRandom.GetFloat(0.9f, 1.1f)
            // factor. With all factors at 1, energy 10 gives a start size of 10 and an end size of
            // 1.7.
            AddFlash(timer, position, rand * MyRandom.GetFloat(0.9f, 1.1f), (rand*0.17f)*MyRandom.GetFloat(0.9f,1.1f), lifetime*MyRandom.GetFloat(0.9f,1.1f), 0.81f*MyRandom.GetFloat(0.9f,1.1f), zerlegerBillboard, Color.FromArgb(255, 249, 244));
        }

		internal Billboard GetRocketBillboard()
		{
			// Created on the first call; every call returns a Clone() of this cached billboard,
			// never the billboard itself.
			if (rocketbillboard == null)
			{
				DXTexture rocketText = Pool.LoadTexture(GlobalSettings.ResourceDirectory + "rocket.png",true);

				float width = 1;
				// width × (texture width / texture height): a 32×128 texture gives 0.25, which is
				// passed to CreateBillboard.
				float height = width*((float)rocketText.Size.Width/(float)rocketText.Size.Height);

				rocketbillboard = Factory.CreateBillboard(rocketText, height, shellAlpha);
			}
			return rocketbillboard.Clone();
		}

		internal Billboard GetShellBillboard()
		{
			return shellBillboard.Clone();
		}

        internal Billboard GetSubShellBillboard()
        {
            return subShellBillboard.Clone();
        }
        
		internal Billboard GetWheelBillboard()
		{
			// Built lazily, axis-aligned and grayed; callers receive clones.
			if (wheelBillboard == null)
			{
				wheelBillboard = Factory.CreateBillboard(Pool.LoadTexture(GlobalSettings.ResourceDirectory + "wheel.png", true), 1, shellAlpha);
				wheelBillboard.Alignment = BillboardAlignment.Axis;
                wheelBillboard.SetGrayColor(0.4f);
			}

			return wheelBillboard.Clone();
		}

		internal Billboard GetWheelScaffoldbillboard()
		{
			if (wheelScaffoldBillboard == null)
			{
				wheelScaffoldBillboard = Factory.CreateBillboard(Pool.LoadTexture(GlobalSettings.ResourceDirectory + "wheel_scaffold.png", true), 1, shellAlpha);
				wheelScaffoldBillboard.Alignment = BillboardAlignment.Axis;
				wheelScaffoldBillboard.SetGrayColor(0.3f);
			}	

			return wheelScaffoldBillboard.Clone();
		}

		internal void RenderBillboard(Billboard shellBillboard, float cullingDistance)
		{
			// Strict comparison: a billboard exactly at cullingDistance is not queued.
			if ((CameraPosition - shellBillboard.Position).Length()<cullingDistance)
			{
				objectsToRenderOnce.Add(shellBillboard);
			}
		}

        public override void Dispose()
        {
            // Both may be null if Init never ran or smoke was never created.
            if (smokeEngine != null)
            {
                smokeEngine.Dispose();
            }
            if (environment != null)
            {
                environment.Dispose();
            }

            base.Dispose();
        }

        internal void RemoveAllObjects()
        {
            // Disposes and clears flashes too, unlike ClearParticleSystems.
            particleSystems.DisposeAndClear();
            otherBlurredObjects.DisposeAndClear();
        }   

        internal void UpdateCamera(SlimDX.Vector3 position, SlimDX.Vector3 lookAtTarget, float verticalFOV)
        {
            Renderer.CurrentCamera.VerticalFov = verticalFOV;
            Renderer.CurrentCamera.SetParameters(position, lookAtTarget);
        }

        internal void StopThumbnailRendering(out Bitmap image)
        {
            // The current target is encoded as PNG into memory and copied into a new Bitmap,
            // because an Image from Image.FromStream needs its stream alive and this stream is
            // disposed at once.
            using (SlimDX.DataStream data = Surface.ToStream(currentRenderTarget.Surface, ImageFileFormat.Png))
            {
                using (Image streamImage = Image.FromStream(data))
                {
                    image = new Bitmap(streamImage);
                }
            }
            // Must follow StartThumbnailRendering and a Frame call; it returns to the device back
            // buffer and turns background, bloom and presenting back on.
            this.RevertRendertarget();

            this.IgnoreBackground = false;
            this.DisableBloom = false;
            present = true;
        }

        internal void StartThumbnailRendering(Size size, Camera cam)
        {
            // The camera is applied before redirecting, so the thumbnail frame uses its view.
            cam.Apply(this);

            if (this.thumbnailRT == null)
            {
                this.thumbnailRT = Pool.CreateRenderTarget(size.Width, size.Height);
            }
            this.RedirectToRendertarget(thumbnailRT);

            this.IgnoreBackground = true;
            this.DisableBloom = true;

            present = false;
        }

        internal void RedirectToRT(int width,int height)
        {
            if (this.redirectedRenderTarget == null)
            {
                this.redirectedRenderTarget = Pool.CreateRenderTarget(width, height);
            }

            this.RedirectToRendertarget(redirectedRenderTarget);
        }

        protected void RedirectToRendertarget(IRenderTarget target)
        {
            this.currentRenderTarget = target;
            this.InitMark();
            present = false;

            // The viewport is matched to the new target; RevertRendertarget leaves the viewport as
            // it is.
            Renderer.Device.Viewport = new Viewport(0, 0, currentRenderTarget.Size.Width, currentRenderTarget.Size.Height);
        }

		private void InitMark()
		{
			// A watermark is made only in video mode without registration, 10 pixels from the left
			// and 60 above the target's bottom; nothing here removes it again.
			if (this.videoRenderingMode && !LicenseCheck.IsRegistered(BaseForm.registration))
			{
                mark = new Watermark(Pool, "www.pyro-show.example", 10,currentRenderTarget.Size.Height-60);
			}
		}

        private void RevertRendertarget()
        {
            currentRenderTarget = Device.BackBuffer;
        }

        internal Bitmap GetScreenshot()
        {
            return SF.GetScreenshot(currentRenderTarget);
        }

        internal Billboard GetFlareBillboard()
        {
            if (flarebill == null)
            {
                this.flareTex = Pool.LoadTexture(GlobalSettings.ResourceDirectory + "flare.png");
                // One/One additive blending makes flares brighten what lies beneath them.
                this.flarebill = Factory.CreateBillboard(this.flareTex, 1, new AlphaBlendState(true, Blend.One, Blend.One));
                this.flarebill.Alignment = BillboardAlignment.Camera;
            }

            return this.flarebill.Clone();
        }

        internal void UpdateEnvironment(FWEnvironment env)
        {
            environment.Set(env);
        }

        internal void ResetMaterialHack()
        {
            Renderer.ResetMaterialHack();
        }
    }
}
