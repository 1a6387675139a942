using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using SlimDX;
using SlimDX.Direct3D9;
using System.Drawing;
using System.Security;
using System.Runtime.InteropServices;


namespace SlimEngine
{
	/// <summary>
	/// Wraps the device with cached view, projection, world and material so repeated sets skip
	/// device calls. Anything that changes device state directly must call
	/// ResetAllRedundancyChecksHack.
	/// </summary>
	public class Renderer : IDisposable
	{
		private readonly MyDevice device;
		
        /// <summary>
	    /// Gets the device of the renderer.
	    /// </summary>
	    /// <value>The device of the renderer.</value>
		public MyDevice Device
		{
			get { return device; }
		}

        /// <summary>
        /// Gets/Sets the current camera. Setting the camera applies its view and projection matrices to the device.
        /// </summary>
        public Camera CurrentCamera
        {
            get { return currentCamera; }
            set
            {
                currentCamera = value;
                // Requires the device viewport to already be valid, since the projection is built
                // from its size.
                ApplyCamera();
            }
        }

        Camera currentCamera;
        public DXTexture CurrentTexture0 ;

        /// <summary>
        /// Gets the backbuffer that belongs to the renderer's device.
        /// </summary>
        public BackBuffer BackBuffer { get { return device.BackBuffer; } }

        /// <summary>
        /// Gets the control that is the Form's main control.
        /// </summary>
        public Control Control { get; private set; }

        /// <summary>
        /// True if the Z-buffer has been configured to be created automatically.
        /// </summary>
        public bool AutoDepthStencilEnabled {
            get
            {
                return device.PresentParameters.EnableAutoDepthStencil;
            }
        }

        /// <summary>
        /// The current point sprite state.
        /// </summary>
        PointSpriteState currentPointSpriteState = PointSpriteState.None;

        /// <summary>
        /// Construcs a Renderer object from a given device and render control.
        /// </summary>
        /// <param name="device">The device to associate with this renderer.</param>
        /// <param name="control">The control to associate with this renderer.</param>
        /// <remarks>If the device passed in was <c>null</c> and exception is thrown.</remarks>
        public Renderer(MyDevice device, Control control,Camera camera)
        {
            if(device==null)
                throw new ArgumentNullException("Renderer with null device");
            this.Control = control;
            this.device = device;
            // Set after device is assigned because the setter pushes matrices to the device; a
            // null camera throws here.
            this.CurrentCamera = camera;
        }

        /// <summary>
        /// Sets the camera properties to device (i.e. setting the View and Projection Matrices)
        /// </summary>
        public void ApplyCamera()
        {
            View = CurrentCamera.GetView();
            Projection = CurrentCamera.GetProjection(device.Viewport.Width,device.Viewport.Height);
        }

        /// <summary>
        /// Gets the six planes in viewspace that describe the clipping area.
        /// </summary>
        /// <returns></returns>
        public Plane[] GetViewFrustumPlanes()
        {
            // Planes are extracted from the combined view-projection rows; the near plane uses
            // only the third column because Direct3D clip depth starts at 0, not -1.
            Matrix m = View * Projection;

            return new Plane[]{
                // left
                new Plane(m.M14+m.M11,m.M24+m.M21,m.M34+m.M31,m.M44+m.M41),
                // right
                new Plane(m.M14-m.M11,m.M24-m.M21,m.M34-m.M31,m.M44-m.M41),
                // bottom
                new Plane(m.M14-m.M12,m.M24-m.M22,m.M34-m.M32,m.M44-m.M42),
                // top
                new Plane(m.M14+m.M12,m.M24+m.M22,m.M34+m.M32,m.M44+m.M42),
                // near
                new Plane(m.M13,m.M23,m.M33,m.M43),
                // far
                new Plane(m.M14-m.M13,m.M24-m.M23,m.M34-m.M33,m.M44-m.M43),
            };
        }

        /// <summary>
        /// Sets the Lighting State for the renderer.
        /// </summary>
        /// <param name="state">The lighting state to set.</param>
        public void SetState(LightingState state)
        {
            device.SetRenderState(RenderState.Lighting, state.Enabled);
            device.SetRenderState(RenderState.Ambient, new Color4(state.AmbientColor).ToArgb());
            device.SetRenderState(RenderState.SpecularEnable, state.SpecularEnable);
        }

        public void SetState(PointSpriteState state)
        {
            // Equal state needs no device calls; the cached copy is still refreshed.
            if (currentPointSpriteState.Equals(state))
            {
                currentPointSpriteState = state;
                return;
            }

            // The enable flag is only written on change, but sizes and scale factors are rewritten
            // whenever the state differs and is enabled.
            if (currentPointSpriteState.Enabled != state.Enabled)
            {
                device.SetRenderState(RenderState.PointSpriteEnable, state.Enabled);
            }

            if (state.Enabled)
            {
                device.SetRenderState(RenderState.PointSize, state.PointSize);
                device.SetRenderState(RenderState.PointSize_Min, state.PointSizeMin);
                device.SetRenderState(RenderState.PointSize_Max, state.PointSizeMax);

                device.SetRenderState(RenderState.PointScaleEnable, state.Scale);

                // Scale factors are left untouched when scaling is off, so the device keeps
                // whatever values were last set.
                if (state.Scale)
                {
                    device.SetRenderState(RenderState.PointScale_A, state.PointScaleA);
                    device.SetRenderState(RenderState.PointScale_B, state.PointScaleB);
                    device.SetRenderState(RenderState.PointScale_C, state.PointScaleC);

                }
            }
            currentPointSpriteState = state;
        }

        /// <summary>
        /// Sets the state of the alpha-blending.
        /// </summary>
        /// <param name="alpha">The alpha blending state.</param>
        public void SetState(AlphaBlendState alpha )
        {
            // A default-constructed struct has NotInitializedCheck 0 and all-zero blend values,
            // which would otherwise be sent to the device.
            if (alpha.NotInitializedCheck == 0)
            {
                throw new ArgumentException("Do not call the parameterless constructor on AlphaBlendState.");
            }

            device.SetRenderState(RenderState.AlphaBlendEnable, alpha.AlphaBlendEnable);
            // With blending disabled, blend factors and stage-0 alpha operations keep their
            // previous device values.
            if (alpha.AlphaBlendEnable)
            {
                device.SetRenderState( RenderState.DestinationBlend, alpha.DestBlend );
                device.SetRenderState( RenderState.SourceBlend, alpha.SourceBlend );
                device.SetRenderState( RenderState.BlendFactor, alpha.BlendFactor.ToArgb() );
                device.SetTextureStageState( 0, TextureStage.AlphaArg1, alpha.AlphaArg1 );
                device.SetTextureStageState( 0, TextureStage.AlphaArg2, alpha.AlphaArg2 );
                device.SetTextureStageState(0, TextureStage.AlphaOperation, alpha.AlphaOperation);
            }
        }

	    /// <summary>
	    /// Sets the State of the Z-Buffer.
	    /// </summary>
	    /// <param name="state">The state to which to set the Z-Buffer state.</param>
	    public void SetState(DepthBufferState state)
		{
			device.SetRenderState(RenderState.ZEnable, state.ZEnable);
			device.SetRenderState(RenderState.ZWriteEnable, state.ZWriteEnable);
        }

        /// <summary>
        /// The current transformations applied to the backbuffer.
        /// </summary>
        public Matrix WorldViewProjection
        {
            // Row-vector order as used by Direct3D: world first, then view, then projection.
            get { return World * View * Projection; }
        }

        /// <summary>
        /// The view matrix of the renderer.
        /// </summary>
        public Matrix View 
        {
            set
            {
                // Skipping equal values avoids redundant device calls but means the cache must
                // match the device; Begin reapplies the camera through these setters.
                if (view != value)
                {
                    // With no device the cached view is not updated either, keeping cache and
                    // device consistent.
                    if (device != null)
                    {
                        device.SetTransform(TransformState.View, value);
                        view = value;
                    }
                }
            }
            get
            {
                return view;
            }
        }

        Matrix view = Matrix.Identity;

        /// <summary>
        /// The projection matrix of the renderer.
        /// </summary>
        public Matrix Projection
        {
            set
            {
                if (projection != value)
                {
                    device.SetTransform(TransformState.Projection, value);
                    projection = value;
                }
            }
            get { return projection; }
        }

        Matrix projection = Matrix.Identity;

        Matrix world = Matrix.Identity;

        public Matrix World
        {
            set
            {
                if (world != value)
                {
                    device.SetTransform(TransformState.World, value);
                    world = value;
                }
            }
            get
            {
                return world;
            }
        }

        ComplexMaterial currentMaterial = ComplexMaterial.Null;
        
        public void SetMaterial(ComplexMaterial material)
        {
            
            // A null material is always applied, even when the last one was also Null.
            if (material == null)
            {
                material = ComplexMaterial.Null;
                material.Apply(this);
            }
            else if (currentMaterial == null || !currentMaterial.Equals(material))
            {
                material.Apply(this);
            }
            
            currentMaterial = material;
        }

        public void SetTexture(int index, DXTexture texture)
        {
            if (index == 0)
                CurrentTexture0=texture;
            device.SetTexture(index, texture);
        }

        /// <summary>
        /// Begins a scene.
        /// </summary>
        public void Begin()
        {
            if (device == null)
            {
                MessageBox.Show("device null");
                return;
            }
            if (device.Disposed)
            {
                MessageBox.Show("device disposed");
                return;
            }
            device.BeginScene();
            // Reapplies the camera at each scene start, so viewport or camera changes since the
            // last frame take effect.
            ApplyCamera();
        }

        /// <summary>
        /// Clears the backbuffer to a certain color.
        /// </summary>
        /// <param name="flags">The ClearFlags to use in clearing.</param>
        /// <param name="color">The Color to clear the screen to.</param>
        public void Clear(ClearFlags flags, Color color)
        {
            // Depth cleared to 1, the far plane, and stencil to 0.
            device.Clear(flags, color, 1f, 0);
        }

        /// <summary>
        /// Ends a scene without presenting it.
        /// </summary>
        public void EndWithoutPresent()
        {
            device.EndScene();
        }

        /// <summary>
        /// Ends a scene.
        /// </summary>
        public void End()
        {
            EndWithoutPresent();
            device.Present();
        }

        public static int GetVertexSize<VertexType>() where VertexType : IVertexType
        {
            // Marshalled size, which matches the vertex buffer stride only for blittable vertex
            // structs.
            return Marshal.SizeOf(typeof(VertexType));
        }

        public Size GetBackbufferSize()
        {
            Size backBufferSize = BackBuffer.Size;
            return new Size(backBufferSize.Width,BackBuffer.Size.Height);
        }

        public int BackBufferWidth {
            get{return GetBackbufferSize().Width;}
        }
        public int BackBufferHeight {
            get{return GetBackbufferSize().Height;}}

        /// <summary>
        /// Disposes of Direct3D resources.
        /// </summary>
	    public void Dispose()
		{
			if (device != null)
			{
				device.Dispose();
			}
		}

        public void SetState(CullState cullState)
        {
            this.Device.SetRenderState(RenderState.CullMode, cullState.Mode);
        }

        public Vector3 Unproject(Vector3 vector3)
        {
            return Vector3.Unproject(vector3,
                Device.Viewport.X,
                Device.Viewport.Y,
                Device.Viewport.Width,
                Device.Viewport.Height,
                Device.Viewport.MinZ,
                Device.Viewport.MaxZ,
                CurrentCamera.GetViewProjection(BackBufferWidth,BackBufferHeight));
        }

        /// <summary>
        /// Forgets the cached material so the next SetMaterial applies it regardless of equality.
        /// </summary>
        public void ResetMaterialHack()
        {
            currentMaterial = null;
        }

        public void ResetAllRedundancyChecksHack()
        {
            ResetMaterialHack();
            this.device.ResetAllRedundancyChecksHack();
        }

        public Matrix WorldInverseTranspose {
            // Used to transform normals; a singular world matrix such as a zero scale gives an
            // invalid result.
            get { return Matrix.Transpose(Matrix.Invert(World)); }
            
        }

    }
}
