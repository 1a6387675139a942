/*
 * Holds a list of particles that draw with one cue builder's effects, and renders them in two
 * passes: normal particles first, then sparks. In the camera view, each particle is drawn
 * immediately with the builder's texture effect. Otherwise, each particle is queued in the
 * depth-sorted list, using the tail effect for normal particles and the spark effect for sparks.
 * UpdateAll advances every particle's frame times and then removes the dead ones.
 */
using ZalraLix;

internal sealed class ParticleBatch : TrackedObjectList<Particle>
{
    private ParticleCueBuilder cueBuilder;

    /// <summary>
    /// The age offset handed to each Apply in the current pass. It is 530 for normal particles and
    /// 600 for sparks when active age is requested, and 0 otherwise.
    /// </summary>
    private int activeAgeOffset;

    public ParticleBatch(ParticleCueBuilder shared)
    {
        this.cueBuilder = shared;
    }

    public void Render(SlimEngine.Renderer r, bool cameraView, bool useActiveAge, DepthSortedList sortedList, bool readDepth)
    {
        TailEffect image;
        if (cameraView)
        {
            image = this.cueBuilder.TextureEffect;
        }
        else
        {
            image = this.cueBuilder.TailEffect;
        }

        if (useActiveAge)
        {
            this.activeAgeOffset = 530;
        }
        else
        {
            this.activeAgeOffset = 0;
        }

        this.RenderType(
            ZalraLix.ParticleTypeEnum.Normal,
            r,
            cameraView,
            image,
            sortedList,
            readDepth);

        // Only the non-camera pass switches to the spark effect. The camera view keeps the texture
        // effect for both passes.
        if (!cameraView)
        {
            image = this.cueBuilder.SparkEffect;
        }

        if (useActiveAge)
        {
            this.activeAgeOffset = 600;
        }
        else
        {
            this.activeAgeOffset = 0;
        }

        this.RenderType(
            ZalraLix.ParticleTypeEnum.Sparks,
            r,
            cameraView,
            image,
            sortedList,
            readDepth);
    }

    /// <summary>
    /// Renders the visible particles of one type, directly or through the depth sorted list.
    /// </summary>
    private void RenderType(ZalraLix.ParticleTypeEnum type, SlimEngine.Renderer r, bool cameraView, TailEffect effect, DepthSortedList sortedList, bool readDepth)
    {
        Particle particle;
        SlimEngine.DepthBufferState depth;
        SlimEngine.SceneObject sceneObject, sortedObject;

        foreach (var item in this)
        {
            particle = item;

            if ((particle.GetParticleType() == type) && (particle.IsVisible()))
            {
                // Chooses between the Read and None depth states for each drawn particle.
                if (readDepth)
                {
                    depth = SlimEngine.DepthBufferState.Read;
                }
                else
                {
                    depth = SlimEngine.DepthBufferState.None;
                }

                if (cameraView)
                {
                    particle.Apply(cameraView, effect, this.activeAgeOffset);
                    sceneObject = particle.sceneObject;
                    sceneObject.DepthBuffer = depth;
                    sceneObject.Render(r);
                }
                else
                {
                    particle.Apply(cameraView, effect, this.activeAgeOffset);
                    sortedObject = particle.sceneObject;
                    sortedObject.DepthBuffer = depth;
                    // The particle is queued rather than drawn, so the sorted list decides the
                    // order in which it is finally rendered.
                    sortedList.Add(new DrawEntry(sortedObject));
                }
            }
        }
    }

    internal void UpdateAll()
    {
        Particle particle;

        foreach (var item in this)
        {
            particle = item;
            particle.Advance();
        }

        // RemoveDead runs only after every particle has been advanced.
        this.RemoveDead();
    }
}
