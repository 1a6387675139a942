/*
 * Wraps a Direct3D 9 device so that repeated state changes are filtered before they reach the
 * driver. Vertex format, vertex declaration, render target and int/float render states are
 * compared with cached values and are only forwarded when they change. The static Direct3D object
 * must be created with Init before any device is built, and released with Shutdown afterwards.
 * CreateDefault builds present parameters from the adapter's display mode and tries hardware, then
 * software, vertex processing; if both fail, it runs diagnostic creations whose outcomes go into
 * the thrown exception's message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SlimDX;
using SlimDX.Direct3D9;
using SlimEngine.Helper;

namespace SlimEngine
{
	/// <summary>
	/// Represents a SlimDX device that cannot be reset. Render states and vertex formats are cached
	/// to avoid unnecessary API calls.
	/// </summary>
	/// <remarks>
	/// <para>This class wraps a <see cref="Direct3D"/> object which is a static value. You need to manually initialize and dispose it.</para>
	/// </remarks>
	public class MyDevice : Device
	{
		/// <summary>
		/// Preferred depth/stencil format. CreateDefault falls back to D16 when the adapter rejects
		/// it, while the DepthStencilFormat property still reports this constant.
		/// </summary>
		const Format depthStencilFormat = Format.D24S8;

		/// <summary>
		/// Shared by every device and by the static helpers. Init creates it once, and Shutdown
		/// disposes it and sets it to null, so the constructor and the static query methods need
		/// Init to have run first.
		/// </summary>
		public static Direct3D Direct3D { get; set; }

		public PresentParameters PresentParameters { get; private set; }

		/// <summary>
		/// Starts as a declaration holding only the end marker, so the first real declaration
		/// differs from it and is forwarded.
		/// </summary>
		VertexElement[] currentVertexElements = new VertexElement[] { VertexElement.VertexDeclarationEnd };
		/// <summary>
		/// Last format forwarded to the device. It starts at the enum default, so the first
		/// differing value is sent.
		/// </summary>
		VertexFormat currentVertexFormat;
		public new VertexFormat VertexFormat
		{
			get { return base.VertexFormat; }
			set
			{
				// Skips the device call when the format matches the cached one, for example when
				// several meshes of the same vertex type are drawn in a row.
				if (value != currentVertexFormat)
				{
					base.VertexFormat = value;
					currentVertexFormat = value;
				}
			}
		}

		/// <summary>
		/// Warning: Only sets cached field. You should only use this property through SlimUtility.SetVertexDeclaration!
		/// </summary>
		public new VertexDeclaration VertexDeclaration
		{
			// No get because GetVertexDeclaration creates a new object every time
			set
			{
				// Element arrays are compared rather than declaration objects, so equal layouts
				// held by different declaration instances do not cause a rebind.
				if (!SlimUtility.ArrayEquals(currentVertexElements, value.Elements))
				{
					base.VertexDeclaration = value;
					// Stores the element array so that the next assignment compares against the
					// layout now bound.
					currentVertexElements = value.Elements;
				}
			}
		}

		Control targetControl;
		public Control TargetControl
		{
			get { return targetControl; }
			set { targetControl = value; }
		}

		public bool MultisamplingActive { get { return PresentParameters.Multisample != MultisampleType.None; } }

		/// <summary>
		/// Ordered by ascending sample count. GetMaximumMultisampleLevel relies on this order, and
		/// on None sitting at index 0 as its result when two samples are unsupported.
		/// </summary>
		static MultisampleType[] multisampleTypes = new MultisampleType[]{ MultisampleType.None,
			MultisampleType.TwoSamples, MultisampleType.FourSamples, MultisampleType.SixSamples,
			MultisampleType.EightSamples, MultisampleType.TenSamples,MultisampleType.TwelveSamples};
		public readonly string GPUName = "";
		public readonly int MaxPrimitiveCount;
		public readonly int MaxVertexIndex;

		/// <summary>
		/// The base call always adds FpuPreserve to the given flags. The render-state arrays are
		/// sized to the largest RenderState value plus one, so a state cast to int indexes them
		/// directly. Every slot starts as not yet initialized, so the first set of each state
		/// reaches the device.
		/// </summary>
		internal MyDevice(int adapter, DeviceType deviceType, Control controlHandle, CreateFlags createFlags, PresentParameters presentParameters)
			: base(Direct3D, adapter, deviceType, controlHandle.Handle, createFlags | CreateFlags.FpuPreserve, presentParameters)
		{
			GPUName = Direct3D.GetAdapterIdentifier(adapter).Description;
			int numberOfRenderStates = 0;
			foreach (object rs in Enum.GetValues(typeof(RenderState)))
				numberOfRenderStates = Math.Max((int)rs, numberOfRenderStates);
			this.rsFloatValues = new float[numberOfRenderStates + 1];
			this.rsIntValues = new int[numberOfRenderStates + 1];
			this.rsNotYetInitialized = new bool[numberOfRenderStates + 1];
			for (int i = 0; i < this.rsNotYetInitialized.Length; i++)
				this.rsNotYetInitialized[i] = true;

			// Limits are copied once from the device caps; DrawCallValid and DrawPrimitivesChunked
			// compare against them.
			this.MaxPrimitiveCount = this.Capabilities.MaxPrimitiveCount;
			this.MaxVertexIndex = this.Capabilities.MaxVertexIndex;
			this.TargetControl = controlHandle;
			this.PresentParameters = presentParameters;
			// Created last because it receives the fully set-up device.
			this.BackBuffer = new BackBuffer(this);
		}

		/// <summary>Only works for windowed mode currently.</summary>
		public bool HasDepthStencilSurface { get { return PresentParameters.EnableAutoDepthStencil; } }

		public IRenderTarget CurrentRenderTarget { get; private set; }
		public Size CurrentRenderTargetSize { get { return CurrentRenderTarget.Size; } }
		/// <summary>
		/// Compares by reference. CurrentRenderTarget starts null, so the first call binds, and one
		/// cached target covers all indices nr.
		/// </summary>
		internal void SetRenderTarget(int nr, IRenderTarget renderTarget)
		{
			if (renderTarget != CurrentRenderTarget)
			{
				CurrentRenderTarget = renderTarget;
				base.SetRenderTarget(nr, renderTarget.Surface);
			}
		}

		/// <summary>
		/// Returns or sets the new BackBuffer.
		/// </summary>
		public BackBuffer BackBuffer { get; private set; }

		/// <summary>
		/// Probes sample counts upward from two and returns the last supported one before the first
		/// failure. Example: if two and four samples pass and six fails, the loop stops at index 3
		/// and returns FourSamples; if every probe passes, TwelveSamples is returned.
		/// </summary>
		public static MultisampleType GetMaximumMultisampleLevel(int adapter, DeviceType deviceType, Format backbufferFormatThatWillBeUsed, bool windowed)
		{
			if (backbufferFormatThatWillBeUsed == Format.Unknown)
				throw new ArgumentException("backbufferFormat must not be Unknown, otherwise CheckDeviceMultisampleType always returns false");
			for (int i = 1; i < multisampleTypes.Length; i++)
				if (!Direct3D.CheckDeviceMultisampleType(adapter, deviceType, backbufferFormatThatWillBeUsed, windowed, multisampleTypes[i]))
					return multisampleTypes[i - 1];

			return multisampleTypes[multisampleTypes.Length - 1];
		}
		public static MyDevice Create(int adapter, DeviceType deviceType, Control controlHandle, CreateFlags createFlags, PresentParameters presentParameters)
		{
			return new MyDevice(adapter, deviceType, controlHandle, createFlags, presentParameters);
		}
		public static void Init()
		{
			// Calling Init again keeps the existing object.
			if (Direct3D == null)
				Direct3D = new Direct3D();
		}
		public static void Shutdown()
		{
			// Guarded so that Shutdown can be called more than once.
			if (Direct3D != null)
			{
				Direct3D.Dispose();
				Direct3D = null;
			}
		}
		#region DEVICE PROPERTIES
		public Size BackBufferSize { get { return this.BackBuffer.Size; } }
		public Format BackBufferFormat
		{
			get
			{
				// Queried from the device on each access rather than cached.
				return base.GetBackBuffer(0, 0).Description.Format;
			}
		}
		public Format DepthStencilFormat { get { return depthStencilFormat; } }
		#endregion
		#region DEVICE CREATION

		/// <summary>
		/// Checks whether the format can be used as a plain surface on a hardware device on adapter
		/// 0, in that adapter's current display format.
		/// </summary>
		public static bool CheckFormat(Format format)
		{
			// http://msdn.microsoft.com/en-us/library/bb172917(VS.85).aspx
			DisplayMode display = Direct3D.GetAdapterDisplayMode(0);
			return Direct3D.CheckDeviceFormat(0, DeviceType.Hardware, display.Format, Usage.None, ResourceType.Surface, format);
		}

		/// <summary>
		/// Builds a windowed device with the fewest options: no depth buffer, no multisampling, an
		/// Unknown back-buffer format and the control's client size. CreateDefault uses it only as
		/// its last diagnostic probe.
		/// </summary>
		static MyDevice debug_CreateAbsolutelyMinimalWindowedDevice(Control control)
		{
			// http://msdn.microsoft.com/en-us/library/bb172871.aspx
			PresentParameters pp = new PresentParameters();
			pp.BackBufferFormat = Format.Unknown;
			pp.EnableAutoDepthStencil = false;
			pp.Multisample = MultisampleType.None;
			pp.MultisampleQuality = 0;
			pp.PresentFlags = PresentFlags.None;
			pp.Windowed = true;
			pp.SwapEffect = SwapEffect.Discard;
			pp.BackBufferWidth = control.ClientRectangle.Width;
			pp.BackBufferHeight = control.ClientRectangle.Height;
			MyDevice d = MyDevice.Create(0, DeviceType.Hardware, control, CreateFlags.SoftwareVertexProcessing, pp);
			return d;
		}

		/// <summary>
		/// Builds present parameters, then creates a device on adapter 0. The returned device has
		/// linear filtering where the caps allow it and clamped addressing on sampler 0.
		/// </summary>
		public static MyDevice CreateDefault(Control control, bool windowed, bool multiSampling, bool vSync, bool depthStencil, Size backbufferSize)
		{
			DeviceType deviceType = DeviceType.Hardware;

			int adapter = 0;
			string adaptersText = "";
			// The adapter list is gathered only for the error message.
			foreach (AdapterInformation adapterInfo in Direct3D.Adapters)
				adaptersText += "(ID " + adapterInfo.Adapter + ") " + adapterInfo.Details.Description + ", ";

			PresentParameters paramsWithoutDepth = new PresentParameters();
			paramsWithoutDepth.Windowed = windowed;
			paramsWithoutDepth.SwapEffect = SwapEffect.Discard;
			paramsWithoutDepth.BackBufferCount = 1;
			if (windowed)
			{
				// In windowed mode, the size should always be equal (if the backbuffer size is not larger than the screen size).
				paramsWithoutDepth.BackBufferWidth = backbufferSize.Width;
				paramsWithoutDepth.BackBufferHeight = backbufferSize.Height;
			}
			else
			{
				// Fullscreen takes the primary screen's size and ignores backbufferSize.
				Rectangle displayRectangle = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
				paramsWithoutDepth.BackBufferWidth = displayRectangle.Width;
				paramsWithoutDepth.BackBufferHeight = displayRectangle.Height;
			}
			Format adapterFormat = Direct3D.GetAdapterDisplayMode(adapter).Format;

			Result result;
			// D24S8 is kept only if the adapter accepts it as a depth surface and it matches the
			// display format. Otherwise D16 is used without a further check.
			bool depthStencilValid = Direct3D.CheckDeviceFormat(adapter, deviceType, adapterFormat, Usage.DepthStencil, ResourceType.Surface, depthStencilFormat, out result);

			// check if the depth/stencil is valid
			if (depthStencilValid && Direct3D.CheckDepthStencilMatch(0, deviceType,
				adapterFormat, adapterFormat, depthStencilFormat))
			{
				paramsWithoutDepth.AutoDepthStencilFormat = depthStencilFormat;
			}
			else
			{
				// fall back to a more common one
				paramsWithoutDepth.AutoDepthStencilFormat = Format.D16;
			}
			// The depth format is chosen even when depthStencil is false, so this flag alone
			// decides whether a depth buffer is created.
			paramsWithoutDepth.EnableAutoDepthStencil = depthStencil;

			// Default waits for the vertical retrace, while Immediate presents at once.
			if (vSync)
				paramsWithoutDepth.PresentationInterval = PresentInterval.Default;
			else
				paramsWithoutDepth.PresentationInterval = PresentInterval.Immediate;
			paramsWithoutDepth.BackBufferFormat = adapterFormat;

			// Multisampling is probed against the adapter display format, because windowed mode
			// leaves the back buffer format Unknown.
			if (multiSampling)
				paramsWithoutDepth.Multisample = MyDevice.GetMaximumMultisampleLevel(0, deviceType, adapterFormat, paramsWithoutDepth.Windowed);
			// Must come after the multisample probe, because GetMaximumMultisampleLevel throws on
			// Unknown.
			if (windowed)
				paramsWithoutDepth.BackBufferFormat = Format.Unknown;

			bool sw = false;

			string destError = string.Empty;
			MyDevice d = null;
			try
			{
				// First attempt: a hardware device with hardware vertex processing. Its exception
				// text is kept for the final error.
				d = MyDevice.Create(adapter, deviceType, control, CreateFlags.FpuPreserve | CreateFlags.HardwareVertexProcessing, paramsWithoutDepth);
			}
			catch (Direct3D9Exception e)
			{
				Trace.WriteLine("Hardware vertex processing not available. Trying software...");
				sw = true;
				destError = e.Message;
			}

			if (sw)
			{
				sw = false;
				try
				{
					// Second attempt: software vertex processing on the hardware device.
					d = MyDevice.Create(adapter, DeviceType.Hardware, control, CreateFlags.SoftwareVertexProcessing | CreateFlags.FpuPreserve, paramsWithoutDepth);
				}
				catch (Direct3D9Exception) { sw = true; }
				// Entering this block always ends in the exception below. Each creation inside it
				// only records whether that variant succeeds.
				if (sw || Result.Last.IsFailure)
				{
					bool safe = true;
					try
					{
						d = MyDevice.Create(adapter, DeviceType.Reference, control, CreateFlags.SoftwareVertexProcessing | CreateFlags.FpuPreserve, paramsWithoutDepth);
					}
					catch (Direct3D9Exception)
					{
						safe = false;
					}
					bool safeWithoutFpuPreserve = true;
					try
					{
						d = MyDevice.Create(adapter, DeviceType.Hardware, control, CreateFlags.SoftwareVertexProcessing, paramsWithoutDepth);
					}
					catch (Direct3D9Exception)
					{
						safeWithoutFpuPreserve = false;
					}
					bool safeWithoutFpuPreserveWithoutDepth = true;
					// The clone keeps the depth change out of paramsWithoutDepth; this copy is
					// what the message prints.
					PresentParameters paramsUsed = paramsWithoutDepth.Clone();
					try
					{
						paramsUsed.EnableAutoDepthStencil = false;
						d = MyDevice.Create(adapter, DeviceType.Hardware, control, CreateFlags.SoftwareVertexProcessing, paramsUsed);
					}
					catch (Direct3D9Exception)
					{
						safeWithoutFpuPreserveWithoutDepth = false;
					}
					bool minimal = true;
					try
					{
						// Absolute minimum
						d = MyDevice.debug_CreateAbsolutelyMinimalWindowedDevice(control);
					}
					catch (Direct3D9Exception)
					{
						minimal = false;
					}

					// The message lists the first failure, the present parameters, the display
					// format, each probe's outcome and the adapter list.
					throw new SlimInitException("Cannot initialize Graphics Card. " + destError + Environment.NewLine + "The paramWithoutDepth are: " + PPToString(paramsUsed) + Environment.NewLine +
						"Current Display Format: " + adapterFormat + ", software processing would work: " + safe +
						", without fpupreserve (with swprocess) would work: " + safeWithoutFpuPreserve + ", without depthbuffer and with sw vertproc: " + safeWithoutFpuPreserveWithoutDepth
						+ Environment.NewLine + ", absolute minimum would work: " + minimal + ",  Available adapters: " + adaptersText);
				}
			}

			// Each filter is set to linear only if the device reports that capability; otherwise
			// the device default stays.
			if ((d.Capabilities.TextureFilterCaps & FilterCaps.MagLinear) == FilterCaps.MagLinear)
				d.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Linear);
			if ((d.Capabilities.TextureFilterCaps & FilterCaps.MinLinear) == FilterCaps.MinLinear)
				d.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Linear);
			if ((d.Capabilities.TextureFilterCaps & FilterCaps.MipLinear) == FilterCaps.MipLinear)
				d.SetSamplerState(0, SamplerState.MipFilter, TextureFilter.Linear);
			// Clamp addressing and a zero border color are set on sampler 0 only.
			d.SetSamplerState(0, SamplerState.AddressU, TextureAddress.Clamp);
			d.SetSamplerState(0, SamplerState.AddressV, TextureAddress.Clamp);
			d.SetSamplerState(0, SamplerState.BorderColor, 0);

			return d;
		}
		/// <summary>
		/// Formats the present parameters one setting per line for the initialization error.
		/// </summary>
		static string PPToString(PresentParameters parameters)
		{
			return "DepthStencil: " + parameters.EnableAutoDepthStencil + ", " + parameters.AutoDepthStencilFormat + Environment.NewLine +
				"Multisampling: " + parameters.Multisample + " Quality " + parameters.MultisampleQuality + Environment.NewLine +
				"Present Flags: " + parameters.PresentFlags + Environment.NewLine + "Present Interval: " +
				parameters.PresentationInterval + Environment.NewLine + "Backbuffer count: " + parameters.BackBufferCount +
				Environment.NewLine + "Backbuffer format: " + parameters.BackBufferFormat + Environment.NewLine +
				"Backbuffer width/height: " + parameters.BackBufferWidth + "/" + parameters.BackBufferHeight +
				Environment.NewLine + "DeviceWindowHandle: " + parameters.DeviceWindowHandle + Environment.NewLine +
				"SwapEffect: " + parameters.SwapEffect + Environment.NewLine + "Windowed: " + parameters.Windowed;
		}

		public static MyDevice CreateDefaultWindowed(Control control, bool multiSampling, bool depthStencil)
		{
			// Vertical sync is always on, and the back buffer takes the control's full Size, not
			// its client area.
			return CreateDefault(control, true, multiSampling, true, depthStencil, control.Size);
		}

		#endregion

		#region DEVICEOPERATIONS
		public new void Present()
		{
			// Presenting is skipped while the control has no window handle, for example before it
			// is shown or after it is destroyed.
			if (TargetControl.Created)
			{
				base.Present();
			}
		}

		/// <summary>
		/// Caches indexed by the RenderState value cast to int. Float and int values are kept in
		/// separate arrays but share one first-use flag per state.
		/// </summary>
		float[] rsFloatValues;
		int[] rsIntValues;
		bool[] rsNotYetInitialized;
		public new void SetRenderState(RenderState state, float value)
		{
			// Forwards on first use of the state or when the value changed. Example: setting a
			// state to 0.5f twice calls the device only once.
			if (rsNotYetInitialized[(int)state] || rsFloatValues[(int)state] != value)
				base.SetRenderState(state, value);
			this.rsFloatValues[(int)state] = value;
			this.rsNotYetInitialized[(int)state] = false;
		}
		public new void SetRenderState(RenderState state, bool value)
		{
			// Passes straight to the device without consulting the cache.
			base.SetRenderState(state, value);
		}
		public new void SetRenderState(RenderState state, int value)
		{
			// Same filtering as the float overload, but against the int cache.
			if (rsNotYetInitialized[(int)state] || rsIntValues[(int)state] != value)
				base.SetRenderState(state, value);
			this.rsIntValues[(int)state] = value;
			this.rsNotYetInitialized[(int)state] = false;
		}
		#endregion

		public bool SupportsAlphaBlending(BlendCaps source, BlendCaps destination)
		{
			// Every requested flag must be present in both the source and the destination blend
			// caps.
			return (Capabilities.SourceBlendCaps & source) == source && (Capabilities.DestinationBlendCaps & destination) == destination;
		}

		/// <param name="version">For example, 14 means Pixel shader 1.4</param>
		public bool SupportsPixelShader(int version)
		{
			// Major and Minor are combined so that 1.4 becomes 14, matching the doc comment.
			return Capabilities.PixelShaderVersion.Major * 10 + Capabilities.PixelShaderVersion.Minor >= version;
		}

		public bool IsLost()
		{
			// Only DeviceLost counts; DeviceNotReset returns false here.
			int code = TestCooperativeLevel().Code;
			return code == ResultCode.DeviceLost.Code;
		}

		public bool DeviceCanBeReset()
		{
			// True when the device is already usable or is waiting for a Reset; false while it is
			// still lost.
			int code = TestCooperativeLevel().Code;
			if (code == ResultCode.DeviceNotReset.Code)
				return true;
			return code == ResultCode.Success.Code;
		}

		// vertex buffers get lost sometimes, so we have to reset all these to make sure that
		// the correct states are bound.
		public void ResetAllRedundancyChecksHack()
		{
			// Clears both caches so that the next VertexFormat and VertexDeclaration assignments
			// reach the device.
			this.currentVertexFormat = VertexFormat.None;
			currentVertexElements = new VertexElement[] { VertexElement.VertexDeclarationEnd };
		}

		public bool SupportsTextureSize(int width, int height)
		{
			// Both limits are inclusive.
			return width <= Capabilities.MaxTextureWidth && height <= Capabilities.MaxTextureHeight;
		}

		internal bool DrawCallValid(int PrimitiveCount, int UsedVertexCount)
		{
			// Compares the primitive count with the limit read from the caps.
			return PrimitiveCount <= MaxPrimitiveCount ;
		}

		/// <summary>
		/// Draws in one call when the count is within MaxPrimitiveCount. Above that limit, only
		/// point lists are split, since each point is one vertex and a chunk's start is directly a
		/// vertex offset. Any other primitive type over the limit throws SlimException.
		/// </summary>
		internal void DrawPrimitivesChunked(PrimitiveType primitiveType, int startIndex, int primitiveCount)
		{
			if(primitiveCount <= this.MaxPrimitiveCount){
				 base.DrawPrimitives(primitiveType,startIndex,primitiveCount);
				 return;
			}
			if(primitiveType == PrimitiveType.PointList){
				int verticesDrawn =0;
				// The range is inclusive, so a start of 10 with 5 primitives gives 10 to 14. It is
				// passed to GetChunks with MaxPrimitiveCount as the chunk limit.
				IList<IntRange> chunks = SlimUtility.GetChunks(startIndex, startIndex + primitiveCount - 1, this.MaxPrimitiveCount);
				foreach(IntRange chunk in chunks)
				{
					base.DrawPrimitives (primitiveType, chunk.Start, chunk.Size );
					verticesDrawn	+= chunk.Size;
				}
			}
			else throw new SlimException ("Tried drawing too many primitives with PrimitiveType=="+primitiveType);
		}

	}
}
