using System;
using Slim = SlimEngine;
using SlimDX;
using System.Drawing;

namespace ZalraLix.Graphics
{
	/// <summary>
	/// This is an object for getting the sky box.
	/// </summary>
	class Skybox
	{
        private Slim.DXTexture tex;
        private Slim.ResourcePool pool;
        private Slim.SceneObject box;
        private string oldTex;

        public Skybox(Slim.ResourcePool pool, Slim.GeometryFactory fac, String filename)
        {
            this.pool = pool;
            // Built once. Render moves the view instead of rebuilding the geometry.
            Slim.Geometry<Slim.PositionTextured> geometry = fac.CreateSkyboxHalf(100000F, -0.001F, 0.1F);
            box = new Slim.SceneObject(geometry);
            SetTexture(filename);
        }

        public void SetTexture(string filename)
        {
            // The same name skips reloading. A null or empty name is recorded but leaves the
            // current texture and material in place.
            if (filename == oldTex)
                return;
            oldTex = filename;
            if (!String.IsNullOrEmpty(filename))
            {
                tex = pool.LoadTexture(filename);
                box.Material = new Slim.ComplexMaterial(tex);
            }
        }

        public void Render(Slim.Renderer ren)
		{
			//Move the box around with the camera
			//This is faster than recalculating the box every render
			Matrix bakedView = ren.View;
			Matrix shiftedMatrix = bakedView;
			
			box.SetTransformation(Matrix.Identity);
			
			//Cancel out the position of the camera, so the box is ALWAYS
			//centred on the camera.
			shiftedMatrix.M41 = 0;
			shiftedMatrix.M43 = 0;
			
			//Temporarily replace the view matrix, so that when we
			//render the skybox it will be shifted properly.
			ren.View = shiftedMatrix;
			
			box.Render(ren);
			
			//restore the original view matrix
			ren.View = bakedView;
		}
	}
}
