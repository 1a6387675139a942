/*
 * Holds one GPU particle batch: cached vertex geometry drawn with a particle vertex shader, plus a
 * light whose brightness follows the batch's age. Update advances a local clock that holds back
 * rendering until birthTime and scales the light. Render picks the normal or bloom material and
 * shader for the pass and passes the timer's frame time to the shader. The constructor does not
 * set sceneObject, so it must be assigned before Render or UpdateState is called.
 */
using System;
using System.Linq;

using SlimDX;
using SlimDX.Direct3D9;


using SlimEngine;



namespace ZalraLix
{
        public class VSParticleSystem : IMortalGraphicsObject, IDisposable, IComparable<VSParticleSystem>
        {
            public SceneObject sceneObject;

            public static long Allocated = 0;

            public ParticleVertexShader Shader { get; set; }
            public ParticleVertexShader BloomShader { get; set; }

            public Vector3 Position { get; set; }

            public ITimer timer;

            private Graphics.ParticleLightApproximation light;
            public Graphics.LightInfo LightInfo;

            private ComplexMaterial normalMaterial;
            private ComplexMaterial bloomMaterial;

            public Graphics.CachedGeometryHandle<ParticleVertex> geometry;
            public int NrParticles { get { return geometry.Value.UsedVertexCount; } }

            public float Radius { get; private set; }

            /// <summary>
            /// momentOfDeath is compared with timer.FrameTimestamp, but momentOfBirth with the
            /// local clock that Update builds.
            /// </summary>
            private float momentOfDeath;
            private float momentOfBirth;

            private bool colorChanging;

            public ParticleTypeEnum Type { get; private set; }

            private float fadeOutRatio;

            private float previousFrameTime;

            public VSParticleSystem(ITimer timer, 
                ComplexMaterial normalMat,
                ComplexMaterial materialForBloomRendering,
                ParticleVertexShader normalShader,
                ParticleVertexShader bloomShader,
                Graphics.CachedGeometryHandle<ParticleVertex> geometry, float birthTime, float lifeTime,
                float fadeOutRatio, ParticleTypeEnum type, Graphics.ParticleLightApproximation light, bool colorChanging)
            {
                this.light = light;
                Type = type;
                this.timer = timer;
                previousFrameTime = 0;
                this.fadeOutRatio = fadeOutRatio;
                normalMaterial = normalMat;
                bloomMaterial = materialForBloomRendering;
                Radius = 11;
                this.geometry = geometry;
                Shader = normalShader;
                BloomShader = bloomShader;
                momentOfDeath = lifeTime;
                momentOfBirth = birthTime;
                Type = type;
                this.colorChanging = colorChanging;
            }

            private float currentFrameTime;

            public bool IsAlive
            {
                get { return timer.FrameTimestamp < momentOfDeath; }
            }

            /// <summary>
            /// Uses whichever material Render last assigned to sceneObject, and picks the shader
            /// technique from Type; a Type other than Normal or Sparks activates no technique.
            /// </summary>
            public void UpdateState(Renderer renderer, bool blurPass, ParticleVertexShader currentShader)
            {
                renderer.World = Matrix.Identity;
                renderer.SetMaterial(sceneObject.Material);
                if (Type == ParticleTypeEnum.Normal)
                    currentShader.ActivateMainParticleRendering();
                else if (Type == ParticleTypeEnum.Sparks)
                    currentShader.ActivateSparkRendering();
                currentShader.Begin(renderer);

            }

            public void Render(Renderer Renderer, bool blurPass)
            {
                // Nothing is drawn until Update has accumulated birthTime; the check uses the
                // local clock, not the timer.
                if (currentFrameTime < momentOfBirth) return;
                ParticleVertexShader Shader;
                
                if (blurPass)
                {
                    sceneObject.Material = bloomMaterial;
                    Shader = BloomShader;
                }
                else
                {
                    sceneObject.Material = normalMaterial;
                    Shader = this.Shader;
                }
                

                sceneObject.Effect = Shader.shader;

                // The shader receives the timer's timestamp together with the local previous-frame
                // time from Update.
                Shader.SetCurrentTime(timer.FrameTimestamp, previousFrameTime);

                Shader.FadeOutRatio.Set(fadeOutRatio);
                Shader.ColorChanging.Set(colorChanging);

                Shader.shader.CommitChanges();
                geometry.Value.Render(Renderer);
            }


            internal void Update(float frameTime)
            {
                // The old time is saved before advancing so the shader can see both ends of the
                // frame.
                previousFrameTime = currentFrameTime;
                currentFrameTime += frameTime;

                float factor;
                // Light envelope: 0 before A, a linear ramp up to 1 by B, 1 until C, then a fall
                // that reaches 0 at D and is clamped there. Example: A 0, B 1, C 2, D 4 at time 3
                // gives (4-3)/(4-2) = 0.5.
                if (currentFrameTime < light.A) factor = 0;
                else if (currentFrameTime < light.B) factor = (currentFrameTime - light.A) / (light.B - light.A);
                else if (currentFrameTime < light.C) factor = 1;
                else factor = Math.Max(0, (light.D - currentFrameTime) / (light.D - light.C));

                Graphics.LightInfo.MultiplyBrightness(ref light.Info, out LightInfo, factor);
            }


            public void Dispose()
            {
                geometry.Dispose();
            }


            public int CompareTo(VSParticleSystem other)
            {
                // Sorting with this comparison groups particle systems by Type.
                return Type.CompareTo(other.Type);
            }

        }
}
