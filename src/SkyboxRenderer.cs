/*
 * Draws a five-faced skybox that follows the camera. ApplyMode rebuilds the face geometry when the
 * mode changes, choosing a face offset of -0.1 or -0.5, and then calls LoadTextures. LoadTextures
 * loads one texture per path and skips the reload when the set is unchanged and the geometry was
 * not rebuilt. Render moves the cube to the camera and draws each textured face as a six-vertex
 * slice of one combined geometry. ApplyMode must run before LoadTextures or Render, since both use
 * the faces and box that BuildGeometry creates.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using SlimEngine;
using SlimDX;
using SlimDX.Direct3D9;
using ZalraLix;

internal sealed class SkyboxRenderer : IDisposable
{
    private ResourcePool resourcePool;
    private GeometryFactory geometryFactory;
    private EffectShader effectShader;
    private SlimEngine.SceneObject[] faces;
    private SkyboxRenderer.SkyboxTextureSet currentSet;
    private bool geometryRebuilt;
    private SlimEngine.SceneObject box;
    private SlimEngine.Geometry<PositionTextured> entireCube;
    private SlimEngine.DXTexture[] textures = new SlimEngine.DXTexture[0];
    private bool? currentMode = null;
    /// <summary>
    /// Maps face slot to a six-vertex block of the skybox vertices; slot 0 uses block 1, which is
    /// vertices 6 to 11.
    /// </summary>
    private int[] faceOrder = new int[] { 1, 2, 0, 3, 4 };

    public SkyboxRenderer(ResourcePool resourcePool, GeometryFactory geometryFactory, EffectShader effectShader)
    {
        this.resourcePool = resourcePool;
        this.geometryFactory = geometryFactory;
        this.effectShader = effectShader;
    }

    internal sealed class SkyboxTextureSet : IEquatable<SkyboxTextureSet>
    {
        /// <summary>
        /// All five paths of a new set are null, and LoadTextures leaves a face untextured for any
        /// null or empty path.
        /// </summary>
        public string[] paths = new string[5];
        public static readonly string[] DefaultPaths = new string[]
		{
			"<skyRIGHT>",
			"<skyLEFT>",
			"<skyUP>",
			"<skyDOWN>",
			"<skyBACK>"
		};

        public static SkyboxRenderer.SkyboxTextureSet CreateDefault()
        {
            return new SkyboxRenderer.SkyboxTextureSet();
        }

        public bool Equals(SkyboxRenderer.SkyboxTextureSet other)
        {
            if (other == null)
            {
                return false;
            }
            // Sets are equal when their paths match one by one in the same order.
            return Enumerable.SequenceEqual(other.paths, this.paths);
        }
    }

    internal void ApplyMode(SkyboxRenderer.SkyboxTextureSet textureSet, bool mode)
    {
        // Geometry is rebuilt on the first call and whenever the mode differs from the last one.
        if (!this.currentMode.HasValue || this.currentMode.Value != mode)
        {
            BuildGeometry(mode);
            currentMode = new bool?(mode);
        }
        LoadTextures(textureSet);
    }

    private void BuildGeometry(bool mode)
    {
        this.geometryRebuilt = true;
        float offset = mode ? (-0.1f) : (-0.5f);
        this.faces = new SlimEngine.SceneObject[5];
        PositionTextured[] vertices = this.geometryFactory.CreateSkyboxVertices(10f, -0.001f, offset);
        int index = 0;
        checked
        {
            while (index < this.faces.Length)
            {
                // Each face gets its own six-vertex geometry, two triangles, copied from its block
                // of the shared vertex array.
                Geometry<PositionTextured> geometry = this.resourcePool.CreateGeometry<PositionTextured>(6, Usage.None, PrimitiveType.TriangleList);
                geometry.SetData(vertices, this.faceOrder[index] * 6, 6);
                this.faces[index] = new SlimEngine.SceneObject(geometry);
                this.faces[index].Effect = this.effectShader;
                index++;
            }
            // The whole vertex array also goes into one geometry that Render draws a slice at a
            // time.
            this.entireCube = this.resourcePool.CreateGeometry<PositionTextured>(vertices, Usage.None, PrimitiveType.TriangleList);
            this.box = new SlimEngine.SceneObject(this.entireCube);
            this.box.Effect = this.effectShader;
        }
    }

    public void LoadTextures(SkyboxRenderer.SkyboxTextureSet textureSet)
    {
        // A rebuild forces a reload because the new faces have no material yet; on the first call
        // currentSet is null, so Equals returns false and the textures load.
        if (!this.geometryRebuilt && textureSet.Equals(this.currentSet))
        {
            return;
        }
        this.geometryRebuilt = false;
        this.currentSet = textureSet;
        this.ReleaseTextures();
        // One slot per path, with slot i texturing faces[i].
        this.textures = new SlimEngine.DXTexture[textureSet.paths.Length];
        checked
        {
            for (int index = 0; index < this.textures.Length; index++)
            {
                if (!string.IsNullOrEmpty(textureSet.paths[index]))
                {
                    this.textures[index] = this.resourcePool.LoadTextureWithoutMipmapping(textureSet.paths[index]);
                }
                // A face gets a material even when its path was empty and its texture is null.
                this.faces[index].Material = new SlimEngine.ComplexMaterial(this.textures[index]);
            }
        }
        // The box shares face 0's material, and Render swaps that material's first texture for
        // each face it draws.
        this.box.Material = this.faces[0].Material;
    }

    public void Render(SlimEngine.Renderer renderer)
    {
        // Clamped addressing stops face edges from sampling the opposite side of the texture.
        renderer.Device.SetSamplerState(0, SamplerState.AddressU, TextureAddress.Clamp);
        renderer.Device.SetSamplerState(0, SamplerState.AddressV, TextureAddress.Clamp);
        // Centering the box on the camera keeps the sky at the same apparent distance wherever the
        // camera moves.
        this.box.SetTransformation(SlimDX.Matrix.Translation(renderer.CurrentCamera.Position));
        checked
        {
            for (int index = 0; index < this.textures.Length; index++)
            {
                if (this.textures[index] != null)
                {
                    // Draws just this face's two triangles; slot 2 maps to block 0, so drawing
                    // starts at vertex 0.
                    this.entireCube.RenderOffset = this.faceOrder[index] * 6;
                    this.entireCube.NrPrimitivesToRender = 2;
                    this.box.Material.MultiTextures[0] = this.textures[index];
                    this.box.Render(renderer);
                }
            }
        }
    }

    [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId="box"), SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId="entireCube")]
    public void Dispose()
    {
        this.DisposeGeometry();
        this.ReleaseTextures();
    }

    private void DisposeGeometry()
    {
        Utility.DisposeAndNull<SlimEngine.SceneObject>(this.faces);
        Utility.DisposeAndNull<SlimEngine.SceneObject>(ref this.box);
    }

    private void ReleaseTextures()
    {
        SlimEngine.DXTexture[] loaded = this.textures;

        // Disposes each loaded texture, then leaves an empty array, so Render draws nothing until
        // textures load again.
        foreach (SlimEngine.DXTexture texture in loaded)
        {
            if (texture != null)
            {
                texture.Dispose();
            }
        }

        this.textures = new SlimEngine.DXTexture[0];
    }
}
