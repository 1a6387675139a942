/*
 * Renders the environment behind a scene. Each Frame draws either a background image on a screen
 * quad or a skybox, depending on the FWEnvironment's SkyMode, and then passes the scenery its
 * frame with the ground flag and lights. Set subscribes to the environment's Changed event, so a
 * change of mode or asset loads the matching background image or skybox texture. The background
 * image is cached by file name, and its texture and quad are rebuilt only when the name changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using SlimEngine;
using SlimDX;
using SlimDX.Direct3D9;
using Font = SlimDX.Direct3D9.Font;
using Rectangle = Dx9D3dGui.Rectangle;

namespace ZalraLix.Graphics
{
    /// <summary>
    /// Draws the sky each frame, either a background image quad in SingleImage mode or a skybox, and
    /// then the scenery.
    /// </summary>
    class EnvironmentRenderer : IDisposable
    {
        private DXTexture backgroundTexture;
        public SceneObject backgroundScreenquad;
        private IRenderable backgroundGeo;
        private Renderer Renderer;
        private ResourcePool Pool;
        private GeometryFactory fac;

        public bool IgnoreBackground;

        private FWEnvironment environment;
        private Scenery scenery;



        /// <summary>
        /// This is true for SingleImage mode even when no background image is loaded.
        /// </summary>
        public bool ClearsWholeScreen { get { return !IgnoreBackground && (environment.SkyMode == FWEnvironment.SkyEnum.SingleImage ||
            (environment.SkyMode == FWEnvironment.SkyEnum.Skybox && environment.ShowGround)); } }

        public EnvironmentRenderer(FWGraphics graphics, Renderer ren, ResourcePool pool, GeometryFactory fac, bool effectEditingMode)
        {

            this.Renderer = ren;
            this.Pool = pool;
            this.fac = fac;

            scenery = new Scenery(graphics, graphics.mortar,effectEditingMode);

            // The skybox starts with a default texture from the resource directory, which
            // environment_Changed replaces in Skybox mode.
            box = new Skybox(pool, fac, GlobalSettings.ResourceDirectory + "skybox1.jpg");
        }

        public void Set(FWEnvironment environment)
        {
            // Unhooks the previous environment first so its later changes no longer reach this
            // renderer, then applies the new one at once instead of waiting for its first change.
            if (this.environment != null)
                this.environment.Changed -= environment_Changed;

            this.environment = environment;
            environment.Changed += environment_Changed;
            environment_Changed();
        }

        void environment_Changed()
        {
            // Leaving SingleImage mode keeps the loaded image. It is replaced only when a different
            // file name arrives.
            if (environment.SkyMode == FWEnvironment.SkyEnum.SingleImage)
                SetBackgroundImage(environment.BackgroundImg);
            if (environment.SkyMode == FWEnvironment.SkyEnum.Skybox)
            {
                box.SetTexture(environment.Skybox);
            }
        }

        /// <summary>
        /// Starts as a sentinel name so that the first real call, even one with null, gets past the
        /// cache check.
        /// </summary>
        private string currentBgImg = "no_bgimg_defined";
        public bool SetBackgroundImage(string filename)
        {
            if (currentBgImg == filename)
                return true;
            currentBgImg = filename;
            // Old resources are released even when the new name is null or empty; that leaves no
            // background quad, so Frame draws no image.
            if (backgroundTexture != null)
            {
                backgroundTexture.Dispose();
                backgroundTexture = null;
            }
            if (backgroundScreenquad != null)
            {
                backgroundScreenquad.Dispose();
                backgroundScreenquad = null;
            }
            if (backgroundGeo != null)
            {
                backgroundGeo.Dispose();
                backgroundGeo = null;
            }

            if (!String.IsNullOrEmpty(filename))
            {

                try
                {
                    backgroundTexture = Pool.LoadTexture(filename, true);
                    var screenSize = Renderer.BackBuffer.Size;
                    var texSize = backgroundTexture.SourceImageSize;
                    float imageRatio = (float)texSize.Width / texSize.Height;
                    float windowRatio = (float)Renderer.BackBuffer.Size.Width / Renderer.BackBuffer.Size.Height;
                    float qheight = 1;
                    float qwidth = 1;

                    // Sizes the quad so neither side is below 1. Example: a 1600x900 window (1.78)
                    // and a 4:3 image (1.33) give width 1.33 and height 1; a 4:3 window with a
                    // 16:9 image gives 0.75, so height becomes 1.33 and width 1.
                    qwidth = windowRatio / imageRatio;
                    if (qwidth < 1)
                    {
                        // image too large verticallay
                        // => scale image height
                        qheight = 1 / qwidth;
                        qwidth = 1;
                    }

                    var sq = fac.CreateScreenQuad(qheight, qwidth, screenSize);
                    sq.Material = new ComplexMaterial(backgroundTexture);
                    backgroundScreenquad = sq;
                }
                catch
                {
                    // Any exception in loading or quad creation returns false and leaves
                    // backgroundScreenquad null, because the quad is assigned only as the last
                    // step.
                    return false;
                }
            }
            return true;
        }



        public void Dispose()
        {


            if (scenery != null)
                scenery.Dispose();
        }

        private void DrawScenery(bool zbuffer, Choreography cho, Vector3 cameraPosition)
        {

        }

        Skybox box;
        internal void Frame(IList<Graphics.LightInfo> lighInfo, Choreography cho, Vector3 CameraPosition)
        {
            if (!IgnoreBackground && environment != null)
            {

                if (environment.SkyMode == FWEnvironment.SkyEnum.SingleImage)
                {
                    if (backgroundScreenquad != null)
                        backgroundScreenquad.Render(Renderer);
                }
                else if (environment.SkyMode == FWEnvironment.SkyEnum.Skybox)
                {
                    // Skybox mode with no Skybox asset in the environment draws no sky.
                    if (environment.Skybox != null)
                    {
                        box.Render(Renderer);
                    }
                }

            }

            bool showGround;
            // Without an environment the ground is shown. IgnoreBackground affects only the sky,
            // never the scenery call below.
            if (environment != null)
                showGround = environment.ShowGround;
            else showGround = true;


            scenery.Frame(Renderer,cho, showGround,CameraPosition,lighInfo);


        }
    }


}
