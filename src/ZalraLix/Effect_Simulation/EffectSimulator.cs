using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using ZalraLix.Camera_System;
using ZalraLix.Effects;

namespace ZalraLix.Effect_Simulation
{
    /// <summary>
    /// Renders the thumbnails of library effects: each effect is fired alone from a mortar at the
    /// origin, simulated in fixed steps up to the moment it is brightest (its flash time), drawn
    /// into an off-screen target with the camera the effect frames itself with, and stored in the
    /// thumbnail cache under the effect's hash.
    /// </summary>
    internal sealed class EffectSimulator
    {
        /// <summary>
        /// Simulation step, in seconds.
        /// </summary>
        private const double Step = 1.0 / 30.0;

        /// <summary>
        /// Size the effect is drawn at before it is scaled down to the thumbnail size.
        /// </summary>
        private static readonly Size RenderSize = new Size(256, 256);

        private readonly LazyThumbnailCache thumbnails;
        private readonly SimulationContext context;
        private readonly FireworkEffectLibrary library;

        public EffectSimulator(LazyThumbnailCache thumbnails, SimulationContext context, FireworkEffectLibrary library)
        {
            this.thumbnails = thumbnails;
            this.context = context;
            this.library = library;
        }

        /// <summary>
        /// The renderer the thumbnails are drawn with; without one nothing is simulated.
        /// </summary>
        public SceneRenderer2 Renderer { get; set; }

        /// <summary>
        /// The effects of the library that have no thumbnail yet.
        /// </summary>
        public IList<FireworkEffect> CollectEffects()
        {
            var result = new List<FireworkEffect>();
            foreach (FireworkEffect effect in library.Items)
            {
                if (effect != null && !effect.IsEmpty && !thumbnails.ContainsHash(effect.MD5Hash))
                    result.Add(effect);
            }
            return result;
        }

        /// <summary>
        /// Renders and stores the thumbnails of the given effects. progress receives the part done,
        /// from 0 to 1.
        /// </summary>
        public void Simulate(IList<FireworkEffect> effects, Action<float> progress)
        {
            if (effects == null || Renderer == null)
                return;

            for (int i = 0; i < effects.Count; i++)
            {
                if (progress != null)
                    progress((float)i / effects.Count);

                FireworkEffect effect = effects[i];
                if (effect == null || effect.IsEmpty || thumbnails.ContainsHash(effect.MD5Hash))
                    continue;

                Bitmap image = Render(effect);
                if (image == null)
                    continue;
                using (image)
                using (Bitmap thumbnail = Scale(image, thumbnails.Images.InternalImageList.ImageSize))
                {
                    thumbnails.StoreThumbnail(effect.MD5Hash, new Thumbnail(thumbnail), effect.Identifier);
                }
            }

            if (progress != null)
                progress(1f);
        }

        /// <summary>
        /// Fires the effect alone and draws the frame of its flash; null when the device was lost.
        /// </summary>
        private Bitmap Render(FireworkEffect effect)
        {
            FireworkShow show = context.Show;
            var camera = new DirectCamera();
            float flashTime;
            effect.ComputeFlashTime(out flashTime, ref camera);

            var timer = new StepTimer();
            show.SetTimer(timer);
            try
            {
                show.ClearEffects();
                show.LoadEffect(effect, new Mortar());
                for (double time = 0; time < flashTime; time += Step)
                {
                    timer.Advance(Step);
                    show.UpdateEffects(false, ViewSettings.Empty, null, false, false);
                }

                Renderer.BeginCustomTarget(RenderSize, camera);
                timer.Advance(Step);
                show.UpdateEffects(true, ViewSettings.Empty, null, false, false);
                Bitmap image;
                Renderer.CaptureScreenshot(out image);
                return image;
            }
            finally
            {
                show.ClearEffects();
                show.ResetTimer();
            }
        }

        private static Bitmap Scale(Bitmap image, Size size)
        {
            var result = new Bitmap(size.Width, size.Height);
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(result))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(image, 0, 0, size.Width, size.Height);
            }
            return result;
        }

        /// <summary>
        /// A clock that moves only when told to, so that the simulation does not depend on how
        /// long rendering takes.
        /// </summary>
        private sealed class StepTimer : SlimEngine.ITimer
        {
            private double timestamp;
            private double frameTime;

            public void Advance(double step)
            {
                timestamp += step;
                frameTime = step;
            }

            public double FrameTimestamp
            {
                get { return timestamp; }
            }

            public double FrameTime
            {
                get { return frameTime; }
            }

            public double CurrentTimeExact
            {
                get { return timestamp; }
            }

            public float Speed
            {
                get { return 1f; }
            }

            public SlimEngine.ITimer CreateChild()
            {
                return CreateChild(1, 0);
            }

            public SlimEngine.ITimer CreateChild(double timeSpeed, double startTime)
            {
                return new SlimEngine.Timer(this, timestamp - startTime, timeSpeed);
            }
        }
    }
}
