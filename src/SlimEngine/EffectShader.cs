using System;
using System.Collections.Generic;
using SlimDX.Direct3D9;
using Matrix = SlimDX.Matrix;

namespace SlimEngine {
	/// <summary>
	/// Wraps a D3DX effect: caches technique handles and binds common matrices and viewport values
	/// by semantic.
	/// </summary>
	public abstract class EffectShader : Resource, IDisposable, IEffectShader /* extended by BasicEffectShader, SkinnedEffectShader */ {
		internal Effect effect;
		protected TechniqueHandle currentTechnique;
        public bool Disposed { get; private set; }
		Dictionary<string, TechniqueHandle> techniqueHandleCache = new Dictionary<string, TechniqueHandle>();

		public EffectShader(string name) : base(name) {
            Disposed = false;
		}

		public void BeginPass(int p) {
			effect.BeginPass(p);
		}

		public void EndPass() {
			effect.EndPass();
		}

		protected TechniqueHandle GetTechniqueHandle(string p) {
			// Cached handles are reused and disposed only in Dispose.
			if (techniqueHandleCache.ContainsKey(p)) return techniqueHandleCache[p];
			var h = new TechniqueHandle(this, p);
			techniqueHandleCache.Add(p, h);
			return h;
		}

		/// <summary>
		/// The parameter is registered as a child resource, so it is reloaded and disposed with the
		/// shader.
		/// </summary>
		private ShaderParameter<DataType> CreateParameter<DataType>(string name) where DataType : struct {
			var p = new ShaderParameter<DataType>(this, name);
			childResources.Add(p);
			return p;
		}

		/// <summary>
		/// The handle here only checks that the name exists; ShaderParameter looks it up again by
		/// name.
		/// </summary>
		public ShaderParameter<DataType> GetParameter<DataType>(string name) where DataType : struct {
			EffectHandle h = effect.GetParameter(null, name);
			if (h == null) {
				throw new ArgumentException("Cannot find parameter " + name);
			}
			return CreateParameter<DataType>(name);
		}

		/// <summary>
		/// Setup runs before effect.Begin so the technique is chosen before its passes are counted.
		/// </summary>
		public virtual void Begin(Renderer renderer, IShaderSetup setup) {
			setup.Setup(this);
			// Sampler state is not saved or restored, so the renderer's redundancy checks are
			// reset afterwards because their cached state may now be stale.
			effect.Begin(FX.DoNotSaveSamplerState);
			renderer.ResetAllRedundancyChecksHack();
			UpdateParameters(renderer);
		}

		/// <summary>
		/// Begins with the technique as it is set, without a setup.
		/// </summary>
		public void Begin(Renderer renderer) {
			Begin(renderer, NullShaderSetup.Instance);
		}

		void InitParameters() {
			// Each of these stays null when the .fx declares no matching semantic; callers must
			// check before use.
			WVP = GetParameterBySemantic<Matrix>("WVP");
			WVPForNormals = GetParameterBySemantic<Matrix>("WVPForNormals");
			World = GetParameterBySemantic<Matrix>("World");
			View = GetParameterBySemantic<Matrix>("View");
			Projection = GetParameterBySemantic<Matrix>("Projection");
            RTWidth = GetParameterBySemantic<int>("RTWidth");
            RTHeight = GetParameterBySemantic<int>("RTHeight");
            InverseViewportDimensions = GetParameterBySemantic<SlimDX.Vector2>("IVD");
            cameraPosition = GetParameterBySemantic<SlimDX.Vector3>("CameraPosition");
		}

		public void UpdateDebugValue(int nr) {
		}

        public void OverrideRTHeight(int h) {
            // Throws if the shader has no RTHeight semantic.
            RTHeight.Set(h);
        }

		public void UpdateParameters(Renderer renderer) {
			if (WVP != null) WVP.Set(renderer.WorldViewProjection);
			if (World != null) World.Set(renderer.World);
            var rtSize = renderer.Device.CurrentRenderTargetSize;
            System.Drawing.Size s;
            var vp = renderer.Device.Viewport;
			var w = vp.Width;
			var h = renderer.Device.Viewport.Height;
			// The size comes from the viewport, not from rtSize; both must agree for RTWidth,
			// RTHeight and IVD to be correct.
			s = new System.Drawing.Size(w, h);		// viewport width/height seem to define the current rendertarget size
			if (RTWidth != null) RTWidth.Set(s.Width);			// passed to shader in RTWidth
			if (RTHeight != null) RTHeight.Set(s.Height);         // passed to shader in RTHeight
			if (View != null) View.Set(renderer.View);
			if (Projection != null) Projection.Set(renderer.Projection);
			if (WVPForNormals != null) WVPForNormals.Set(renderer.WorldInverseTranspose);
			// A zero-sized viewport would give infinities here.
			if (InverseViewportDimensions != null) InverseViewportDimensions.Set(new SlimDX.Vector2(1f / s.Width, 1f / s.Height));
            if (cameraPosition != null) cameraPosition.Set(renderer.CurrentCamera.Position);
            SetTexture("DeviceTexture0", renderer.CurrentTexture0);
        }

		public virtual void Draw(Renderer renderer, Action<PassInfo> action, IShaderSetup setup) {
			// currentTechnique must match the technique set on the effect, or the pass count will
			// be wrong.
			for (int p = 0; p < currentTechnique.NrPasses; p++) {
				BeginPass(p);
				action(new PassInfo());
				EndPass();
			}
		}

		public void CommitChanges() {
			effect.CommitChanges();
		}

		public virtual void End() {
			effect.End();
		}

		public void SetTechnique(string technique) {
			// Handles are compared by name, so setting the same technique again costs nothing.
			if (currentTechnique == null || currentTechnique.Name != technique) {
				var handle = GetTechniqueHandle(technique);
				effect.Technique = handle.Handle;
				currentTechnique = handle;
			}
		}

		internal override void Load(MyDevice device) {
			InitParameters();
			// Defaults to the first technique in the effect; this handle bypasses the cache and is
			// never disposed.
			currentTechnique = new TechniqueHandle(this, effect.GetTechniqueDescription(effect.GetTechnique(0)).Name);
            base.Load(device);
		}

		public override void Dispose() {
			// Handles are disposed before the effect, which is disposed after child resources.
			foreach (var t in techniqueHandleCache.Values) if (t != null) t.Dispose();
			techniqueHandleCache.Clear();
			base.Dispose();
			if (effect != null) effect.Dispose();
			effect = null;
			Disposed = true;
		}

        // GetParameterBySemantic is used for frequently used params. After carefully finding out their names in the shader code, preferably use GetParameter instead.
        // The semantics are defined in the .fx using GetParameterBySemantic<DataType> will search for the result
        //
        // <typeparam name="DataType">The type of the parameter (extended by the definition of ShaderParameter<DataType>)</typeparam>
        // <param name="semantic">The semantic (what type of data it holds, Matrix4x4 etc), must be defined in .fx like this: float4x4 WVP : WorldViewProjection;</param>
        public ShaderParameter<DataType> GetParameterBySemantic<DataType>(string semantic) where DataType : struct {
            EffectHandle h = effect.GetParameterBySemantic(null, semantic);

            if (h == null) {
                // Absence is normal for optional semantics, so null is returned rather than an
                // exception.
                return null;    // unfortunately, this drives me to have to null check BEFORE use of the resulting param. this is bad
            }

            return CreateParameter<DataType>(effect.GetParameterDescription(h).Name);
        }

		public void SetTexture(string texVariableName, DXTexture tex) {
            using(var h = effect.GetParameter(null, texVariableName)) {
                if(h != null) {
                    // A null texture unbinds the slot; a missing variable is silently ignored.
                    if(tex == null) effect.SetTexture(h, null);
                    else effect.SetTexture(h, tex.Texture);
                }
            }
		}

        // shader param
		ShaderParameter<SlimDX.Matrix> WVP;
		ShaderParameter<SlimDX.Matrix> WVPForNormals;
		ShaderParameter<SlimDX.Matrix> World;
		ShaderParameter<SlimDX.Matrix> View;
		ShaderParameter<SlimDX.Matrix> Projection;
        ShaderParameter<int> RTWidth;
        ShaderParameter<int> RTHeight;
        ShaderParameter<SlimDX.Vector2> InverseViewportDimensions;
        ShaderParameter<SlimDX.Vector3> cameraPosition;
	}

	public class ShaderParameter<Type> : Resource, IShaderParameter, IDisposable where Type : struct {
        public EffectShader Effect { get; private set; }
        protected EffectHandle Handle { get; private set; }
		public int NumRows { get; set; }
		public int Elements { get; set; }
		Type? previousValue;

		// manual creation of parameters is only through EffectShader
		internal ShaderParameter(EffectShader effect, string paramName) : base(paramName) {
			Effect = effect;
			CheckEffectNotNull();
			Load(null);
		}

		internal override void Load(MyDevice device) {
			Handle = Effect.effect.GetParameter(null, Name);
			var desc = Effect.effect.GetParameterDescription(Handle);
			NumRows = desc.Rows;
			Elements = desc.Elements;
			base.Load(device);
		}

		public override void Dispose() {
			if (Handle != null) Handle.Dispose();
			Handle = null;
			base.Dispose();
		}

		void CheckEffectNotNull() {
            if (Effect == null) throw new ArgumentNullException("ShaderParameter with null effect");
            if (Effect.effect == null) throw new ArgumentNullException("ShaderParameter with null effect.effect, Disposed = " + Effect.Disposed);
		}

		public void Set(Type[] value) {
			CheckEffectNotNull();
			Effect.effect.SetValue(Handle, value);
		}

		public void Set(Type value) {
			CheckEffectNotNull();
			// Skips the GPU call when the value is unchanged. previousValue starts empty, so the
			// first value is always sent, the type's default too.
			if (!value.Equals(previousValue)) {
				Effect.effect.SetValue(Handle, value);
				previousValue = value;
			}
		}

		/// <summary>
		/// Reads from the effect, not from the cached value.
		/// </summary>
		public Type Get() {
			return Effect.effect.GetValue<Type>(Handle);
		}
	}
}
