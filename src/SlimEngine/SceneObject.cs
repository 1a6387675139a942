/*
 * Draws one child renderable under its own world transform, material, depth state and effect.
 * Render pushes these onto the Renderer in a fixed order. It saves view and projection, swaps both
 * to identity when the object is pre-transformed, then sets world, material and depth state. Next
 * it raises the debug hook and runs the effect, which calls the child's Render from inside its
 * draw callback. Finally it restores view and projection.
 */
using System;
using SlimDX;
using SlimDX.Direct3D9;

namespace SlimEngine
{
    public class SceneObject : ISceneObject, IRenderAndDisposable
    {
        /// <summary>
        /// When true, Render sets view and projection to identity for the draw, so only the world
        /// matrix transforms the child's vertices.
        /// </summary>
        private bool preTransformed;

        public string Tag { get; set; }

        ComplexMaterial material;

        public ComplexMaterial Material
        {
            get { return material; }
            set { material = value; }
        }
        /// <summary>
        /// When true, Render sets world to identity and ignores the transformation field; Position
        /// still reads that field.
        /// </summary>
        public bool TransformationEncodedInGeometry;
        /// <summary>
        /// Every constructor sets this to DepthBufferState.None, so depth testing stays off unless
        /// a caller changes it.
        /// </summary>
        public DepthBufferState DepthBuffer { get; set; }

        /// <summary>
        /// retrieves the position from the transformation matrix.
        /// </summary>
        public Vector3 Position
        {
            // Translation row of the matrix: M41, M42, M43.
            get { return new Vector3(transformation.M41, transformation.M42, transformation.M43); }
        }

        #region IRenderable Members
        private IRenderable child;
        public IRenderable Child
        {
            get { return child; }
            set { child = value; }
        }
        #endregion

        private IEffectShader effect;

        public IEffectShader Effect
        {
            get
            {
                return effect;
            }
            // A null value installs a new FixedFunction, so Render never works with a null effect.
            set
            {
                if (value == null)
                {
                    effect = new FixedFunction();
                }
                else
                {
                    effect = value;
                }
            }
        }

        public SceneObject(IRenderable child,ComplexMaterial material, Matrix transformation) : this(child,material , transformation, false)
        {
        }


        /// <summary>
        /// Every constructor chains to the four-argument one, which overwrites this initializer.
        /// </summary>
        public Matrix transformation = Matrix.Identity;

        /// <summary>
        /// Passed to both Effect.Begin and Effect.Draw.
        /// </summary>
        public IShaderSetup EffectSetup = NullShaderSetup.Instance;

        public SceneObject(IRenderable child, ComplexMaterial material, Matrix transformation, bool preTransformed)
        {
            this.material = material;
            this.transformation = transformation;
            this.child = child;
            this.preTransformed = preTransformed;
            this.Effect = new FixedFunction();
            this.DepthBuffer = DepthBufferState.None;
        }

        private readonly Matrix i = Matrix.Identity;

        /// <summary>
        /// raised before rendering the child
        /// </summary>
        public event Action<Renderer> Dbg_BeforeRender;

        /// <summary>
        /// Initializes a new instance of the SceneObject class with no transformation.
        /// </summary>
        /// <param name="child"></param>
        /// <param name="material"></param>
        public SceneObject(IRenderable child, ComplexMaterial material) : this(child, material, Matrix.Identity, false) { }

        public SceneObject(IRenderable child) : this(child, ComplexMaterial.Null) { }

        /// <summary>
        /// Renders the object using the provided renderer and the object's transformation.
        /// </summary>
        /// <param name="renderer"></param>
        public virtual void Render(Renderer renderer)
        {
            // Saved before any change so the pre-transformed path can restore them afterwards.
            var oldProjMatrix = renderer.Projection;
            var oldViewMatrix = renderer.View;

            if (preTransformed)
            {
                // The chained assignment sets Projection to identity first, then View; each setter
                // touches the device only when the value differs.
                renderer.View = renderer.Projection = i;   
            }

            if (TransformationEncodedInGeometry)
            {
                renderer.World = i;
            }
            else
            {
                renderer.World = transformation;

            }

            // A null material falls back to ComplexMaterial.Null, and an equal material is not
            // reapplied.
            renderer.SetMaterial(material);
            renderer.SetState(this.DepthBuffer);
                
                if (Dbg_BeforeRender != null)
                {
                    Dbg_BeforeRender(renderer);
                }
                

                Effect.Begin(renderer,EffectSetup);
                // The callback ignores its PassInfo; the effect decides when and how often it
                // renders the child.
                this.Effect.Draw(renderer, (PassInfo p) =>
                {
                        child.Render(renderer);
                }, EffectSetup);
                
                Effect.End();
                // Only view and projection are restored; world, material and depth state stay as
                // set for whatever draws next.
                if (preTransformed)
                {
                    renderer.View = oldViewMatrix;
                    renderer.Projection = oldProjMatrix;
                }            
        }

        public override string ToString()
        {
            // Returns null when Tag was never set.
            return Tag;
        }

        /// <summary>
        /// Does nothing; the child is not disposed here.
        /// </summary>
        public virtual void Dispose()
        {
        }

        public virtual void SetTransformation(Matrix matrix)
        {
            this.transformation = matrix;
        }
    }
}
