/*
 * Builds a very large textured rectangle laid flat as the ground and renders it with the scenery
 * shader's "ground" technique. The constructor creates the geometry, wraps it in a scene object
 * rotated a quarter turn about the X axis, and loads the ground texture. Render switches sampler 0
 * to mirrored addressing only for its own draw and sets Border back afterwards. Dispose releases
 * the scene object and the geometry.
 */
using System;
using SlimEngine;
using SlimDX;
using SlimDX.Direct3D9;
using ZalraLix;

namespace ZalraLix.Graphics
{
    class GroundPlane : IDisposable
    {
        SceneObject so;
        Geometry<PositionTextured> geometry;
        FWGraphics graphics;
        SceneryShader shader;
        DXTexture tex;

        ShaderParameter<LightInfo> Lights;
        ComplexMaterial lightPassMaterial;

        public SceneryShader Shader { get { return this.shader; } set { shader = value; } }

        public GroundPlane(FWGraphics g, SceneryShader shader)
        {
            float s = 50000f;
            graphics = g;
            this.shader = shader;
            Lights = shader.GetParameter<LightInfo>("Lights");

            // Each side is 2 * s, that is 100000 units; the third argument is passed to the
            // factory as it stands.
            geometry = g.Factory.CreateRectangle<PositionTextured>(s * 2, s * 2, 210);

            so = new SceneObject(geometry);
            // The quarter turn about the X axis lays the rectangle flat.
            so.SetTransformation(Matrix.RotationX(-(float)Math.PI / 2));

            tex = g.Pool.LoadTexture(GlobalSettings.ResourceDirectory + @"ground1.dds", true);

            so.Effect = shader;

        }

        public void Render(Renderer renderer)
        {
            //we're going to do a custom render function here
            //needed for mirrored texture addressing of the ground

            Device device = renderer.Device as Device;

            device.SetSamplerState(0, SamplerState.AddressU, TextureAddress.Mirror);
            device.SetSamplerState(0, SamplerState.AddressV, TextureAddress.Mirror);

            shader.SetTechnique("ground");
            shader.SetTexture(tex);
            so.Render(renderer);

            // Sampler 0 is set back to Border so that later draws on the same device do not keep
            // the Mirror mode set above.
            device.SetSamplerState(0, SamplerState.AddressU, TextureAddress.Border);
            device.SetSamplerState(0, SamplerState.AddressV, TextureAddress.Border);
        }

        public void Dispose()
        {
            so.Dispose();
            so = null;
            geometry.Dispose();
        }
    }
}
