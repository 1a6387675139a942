/*
 * Sets up and owns the Direct3D 9 rendering stack for one Windows Forms control. The constructor
 * initializes the global device layer, creates the device, then the renderer with its camera, the
 * resource pool on that renderer and the geometry factory on that pool, in that dependency order.
 * ResetDevice unloads pooled resources around a device reset, and SetTargetControl uses it when
 * the output control changes. Frame accumulates frame times into a frames-per-second figure.
 * Dispose releases the pool and then the renderer, while the static Shutdown tears down the global
 * device layer.
 */
using System.Drawing;
using SlimDX;

namespace SlimEngine {
	public class SlimGraphics:System.IDisposable{
		public MyDevice Device { get; set; }
		public Renderer Renderer { get; set; }
		public ResourcePool Pool{get;set;}
		public GeometryFactory Factory {get;set;}

		public System.Windows.Forms.Control RenderingControl { get; private set; } // Stores the Panel from the MainForm that we will use for Drawing

		public float FramesPerSecond { get; private set; } // Number of frames rendered in current second

		float fpsCheckInterval = 1f;
		int framesSinceLastCheck;
		double timeSinceLastCheck;

		public bool LockableBackbuffer { get; private set; }

		public bool VSync { get { return Device.PresentParameters.PresentationInterval != SlimDX.Direct3D9.PresentInterval.Immediate; } }

		public static string LastRecentlyUsedGraphicsCard = "<NotInitialized>";

		// Constructor
		public SlimGraphics(System.Windows.Forms.Control controlForOutput, bool windowed, bool multiSampling, bool vSync, Vector3 cameraPosition, Vector3 cameraLookAtTarget, bool depthStencil, bool LockableBackbuffer, Size bbSize) {
			this.RenderingControl = controlForOutput;
			this.LockableBackbuffer = LockableBackbuffer;

			Initialize(); // Initialize Global things (if not already done)

			// Device-lost and still-drawing results are set to be ignored rather than raised,
			// before the device is created.
			SlimDX.Configuration.AddResultWatch(SlimDX.Direct3D9.ResultCode.DeviceLost, SlimDX.ResultWatchFlags.AlwaysIgnore);
			SlimDX.Configuration.AddResultWatch(SlimDX.Direct3D9.ResultCode.WasStillDrawing, SlimDX.ResultWatchFlags.AlwaysIgnore);
			Device = MyDevice.CreateDefault(controlForOutput, windowed, multiSampling, vSync, depthStencil, bbSize);

			LastRecentlyUsedGraphicsCard = Device.GPUName;

			Renderer = new Renderer(Device, controlForOutput, new Camera(cameraPosition, cameraLookAtTarget));

			Pool = new ResourcePool(Renderer);

			Factory = new GeometryFactory(Pool);

			SlimDX.Configuration.EnableObjectTracking = false;
			SlimDX.Configuration.ThrowOnError = false;
		}

		protected void Frame(double frameTime) {
			// FPS
			framesSinceLastCheck++;
			timeSinceLastCheck += frameTime;
			// Averages over at least fpsCheckInterval of accumulated time: 61 frames over 1.02
			// gives about 59.8.
			if (timeSinceLastCheck > fpsCheckInterval) {
				FramesPerSecond = framesSinceLastCheck / (float)timeSinceLastCheck;

				framesSinceLastCheck = 0;
				timeSinceLastCheck = 0.0;
			}
		}

		public void ResetDevice(int newBBWidth,int newBBHeight) {
			SlimDX.Direct3D9.PresentParameters presentParams = Device.PresentParameters.Clone();
			presentParams.BackBufferWidth = newBBWidth;
			presentParams.BackBufferHeight = newBBHeight;
			// Unloading before Reset and reloading after lets pooled resources be recreated for
			// the new back buffer size.
			Pool.UnloadAllResources();
			Device.Reset(presentParams);
			Pool.ReloadAllResources();
		}

		public void SetTargetControl(System.Windows.Forms.Control target) {
			Device.TargetControl = target;
			ResetDevice(target.ClientRectangle.Width, target.ClientRectangle.Height);
			Renderer.ApplyCamera();
		}

		static void Initialize() {
			MyDevice.Init();
		}

		public static void Shutdown() {
			MyDevice.Shutdown();	
		}

		static void TerminateGlobal() {
		}

		public virtual void Dispose() {
			Pool.Dispose();
			Renderer.Dispose();
		}
	}
}
