using System;
using SlimEngine;
using SlimDX;
using SlimEngineAssimp;
using ZalraLix.Serialization;
using System.Reflection.Emit;
using System.Reflection;
using System.Xml.Serialization;
using ZalraLix.UI;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using ZalraLixShared.GenericUI;

namespace ZalraLix.World
{
    /// <summary>
    /// Holds scene objects for normal and shadow rendering, placed by position, rotation and scale
    /// relative to the terrain.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    public class WorldObjectInstance : ILitObject
    {
        [XmlIgnore]
        internal EffectCollection binding;

        /// <summary>
        /// How does setting the position work? All positions are relative to the terrain!
        /// CenterPoint: the center of the model sits on the terrain at the given position
        /// </summary>
        public enum TerrainPositioningEnum
        {
            /// <summary>
            /// Center of the model is projected on the terrain
            /// </summary>
            CenterPoint=0,
        }

        /// <summary>
        /// Throws on null so that ToString and the transform methods can use Object without checks.
        /// </summary>
        public WorldObjectInstance(WorldObject obj)
            : this()
        {
            if (obj == null) throw new ArgumentException("Default object cannot be null. use parameterless ctor instead if you want to support null");
            Object = obj;
        }

        /// <summary>
        /// Scale starts at 1 so a new instance keeps the model size; Position defaults to the
        /// origin.
        /// </summary>
        public WorldObjectInstance()
        {
            ActivateOffsetCorrection = false;
            Scale = 1;

            binding = EffectCollection.Create(this);
        }
        
        [XmlIgnore]
        public SceneObject so;

        [XmlIgnore]
        public SceneObject shadowSo;

        public TerrainPositioningEnum TerrainPositioningMode { get; set; }

        public WorldObject Object { get; set; }

        
        [Vector3Editor(-1000, 1000, 
            -100, 150,
            -1000, 1000)]
        public Vector3 Position { get; set; }

        [LocDisplayName("Rotation")]
        public Rotation3 Rotation { get; set; }

        [LocDisplayName("AutoCenter")]//Auto-Center
        [Checkbox]
        public bool ActivateOffsetCorrection { get; set; }

        [LocDisplayName("Scale")]//Scale
        public float Scale { get; set; }


        public Matrix GetRotationMatrix()
        {
            return Rotation.Matrix;
        }

        public Matrix GetTransformationWithoutTranslation()
        {
            return Matrix.Scaling(Scale, Scale, Scale) *
                    GetRotationMatrix();
        }
        
        /// <summary>
        /// Applied left to right: optional recentre, then scale, rotate and move. With Scale 2 and
        /// Position (10,0,0), model point (1,0,0) lands at (12,0,0) under identity rotation.
        /// </summary>
        public Matrix GetTransformation()
        {
            // Object.Model is only dereferenced when ActivateOffsetCorrection is true.
            return Matrix.Translation(-(ActivateOffsetCorrection ? Object.Model.OffsetFromCenterXZ : Vector3.Zero)) *
                    Matrix.Scaling(Scale, Scale, Scale) *
                    GetRotationMatrix() *
                    Matrix.Translation(Position);
        }

        public override string ToString()
        {
            Contract.Ensures(Contract.Result<string>() != null);
            return Object.ToString();
        }

        /// <summary>
        /// Uniform scaling lets the model-space sphere radius be scaled directly, e.g. 3 * 2 = 6.
        /// </summary>
        internal float GetBoundingRadius()
        {
            return Object.Model.ModelSpaceBS.Radius * Scale;
        }

        #region apply transformation
        internal void TransformPointToLocal(ref Vector3 worldSpaceQueryPoint, out Vector3 querypoint_mdlSpace)
        {
            var transformation = GetTransformation();
            transformation.Invert();// backward transformation matrix

            Vector3.TransformCoordinate(ref worldSpaceQueryPoint, ref transformation, out querypoint_mdlSpace);
        }

        /// <summary>
        /// Points use the full inverse. Directions use the inverse without translation, because
        /// translation must not move a direction.
        /// </summary>
        internal void TransformRayToLocal(ref Ray worldSpaceRay, out Ray mldlSpaceRay)
        {
            Matrix T = GetTransformation();
            Matrix iT = GetTransformationWithoutTranslation();
            iT.Invert(); // backward transformation matrix

            Matrix T_m1 = T;
            T_m1.Invert();

            MyMath.TransformRay(ref worldSpaceRay, ref T_m1, ref iT, out mldlSpaceRay);
        }

        internal void IntersectRay(ref Ray ray, out Vector3 furthestPoint_wldSpace)
        {
            var T = GetTransformation();

            Ray mdlSpaceRay;
            TransformRayToLocal(ref ray, out mdlSpaceRay);

            float distance = Object.Model.GetFurthestIntersectionDistance(mdlSpaceRay); 

            // The hit point is found in model space and then mapped back to world space with T.
            furthestPoint_wldSpace = mdlSpaceRay.Position + mdlSpaceRay.Direction * distance;
            Vector3.TransformCoordinate(ref furthestPoint_wldSpace, ref T, out furthestPoint_wldSpace);
        }

        internal void ComputeNearestPoint(Vector3 worldSpaceQueryPoint, out Vector3 mdlspace_nearestPointWorldSpace)
        {
            var T = GetTransformation();
            var T_1 = T;
            T_1.Invert();

            Vector3 mdlspc_queryPoint;
            Vector3.TransformCoordinate(ref worldSpaceQueryPoint, ref T_1, out mdlspc_queryPoint);

            // The nearest point is found in model space and mapped back to world space with T.
            Vector3 mdlspc_nearestPoint;
            Object.Model.GetNearestPoint(ref mdlspc_queryPoint, out mdlspc_nearestPoint);

            // and transform back to world space:
            Vector3.TransformCoordinate(ref mdlspc_nearestPoint, ref T, out mdlspace_nearestPointWorldSpace);
        }

        /// <summary>
        /// Gets a guess at the nearest point of a cluster model safely (ignoring the geometry and AABB information).
        /// </summary>
        /// <param name="worldSpaceQueryPoint">The world space query point.</param>
        /// <param name="clusterNearestPointWorldSpace">The cluster nearest point world space.</param>
        /// <param name="pointIsWithinBoundingVolume">if set to <c>true</c> [point is within bounding volume].</param>
        /// <remarks>
        /// This method can be used to pre-warp the search algorithm, thus shortening execution time for some algorithms.
        /// However, the execution time saved by prewarping the search may be lower than the execution time of prewarping itself!
        /// </remarks>
        public void GetNearestPointGuess(Vector3 worldSpaceQueryPoint, out Vector3 clusterNearestPointWorldSpace, out bool pointIsWithinBoundingVolume)
        {
            var T = GetTransformation();

            MyMath.GetClosestPoint(Object.Model.ModelSpaceBS, ref T, worldSpaceQueryPoint, out clusterNearestPointWorldSpace, out pointIsWithinBoundingVolume);
        }

        #endregion

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public void Dispose()
        {
        }

        [Obfuscation(Exclude=true)]
        static void so_Dbg_BeforeRender(Renderer obj)
        {
        }

        
        /// <summary>
        /// The shadow scene object is built again when it is missing or its effect has been
        /// disposed. Otherwise only the transform is updated.
        /// </summary>
        public void DoShadowRender(IEffectShader shader, IRenderable geometry, Matrix transformation, Renderer renderer)
        {
            if (shadowSo == null || ((EffectShader)shadowSo.Effect).Disposed)
            {
                shadowSo = new SceneObject(geometry);
                shadowSo.Material = new ComplexMaterial(null);
                shadowSo.EffectSetup = new BasicShaderSetup("terrain");
                shadowSo.Effect = shader;

                shadowSo.DepthBuffer = DepthBufferState.None;
            }

            shadowSo.SetTransformation(transformation);
            shadowSo.Render(renderer);
        }

        /// <summary>
        /// The scene object and its material are made once; geometry, shader and transform are
        /// refreshed on every call. The depth setting only takes effect on the first call.
        /// </summary>
        public void PrepareForRender (IEffectShader shader, IRenderable geometry, bool autoDepthStencilEnabled)
        {
            if (so == null)
            {
                so = new SceneObject(geometry);
                so.Material = new ComplexMaterial(null, SceneBackground.alphaBlendState) { AddressU0 = SlimDX.Direct3D9.TextureAddress.Wrap, AddressV0 = SlimDX.Direct3D9.TextureAddress.Wrap };
                if ( autoDepthStencilEnabled)
                {
                    so.DepthBuffer = DepthBufferState.ReadWrite;
                }
                so.EffectSetup = new BasicShaderSetup("ObjectShader");
                so.Dbg_BeforeRender += so_Dbg_BeforeRender;
            }

            so.Child = geometry;
            so.Effect = shader;
            so.transformation = GetTransformation();
        }
    }

    
}
