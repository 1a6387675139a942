using System.Collections.Generic;
using SlimEngine;

/// <summary>
/// The smoke clouds in the scene. Each cloud groups the lights of the show that reach it, is lit
/// by them particle by particle through the glare renderer, and is queued for drawing in depth
/// order; clouds that have faded out are dropped.
/// </summary>
internal sealed class RenderQueue
{
    private readonly GlareRenderer glare;
    private readonly List<ParticleEmitter> emitters = new List<ParticleEmitter>();

    public RenderQueue(GlareRenderer glare)
    {
        this.glare = glare;
    }

    /// <summary>
    /// Adds a smoke cloud, lit from the start by the lights already shining.
    /// </summary>
    public void Add(ParticleEmitter emitter, IList<CueItem> lights)
    {
        emitter.behavior.AddCueLights(lights);
        emitters.Add(emitter);
    }

    /// <summary>
    /// Hands this frame's new lights to every cloud and forgets the lights that went out.
    /// </summary>
    public void Update(IList<CueItem> cues)
    {
        foreach (ParticleEmitter emitter in emitters)
        {
            emitter.behavior.AddCueLights(cues);
            emitter.RemoveExpiredLights();
        }
    }

    /// <summary>
    /// Ages the clouds by time seconds, measures how the lights reach their particles and queues
    /// them in depthList. The target being drawn stays active.
    /// </summary>
    public void Render(Renderer renderer, float time, SceneBackground background, DepthSortedList depthList)
    {
        for (int i = emitters.Count - 1; i >= 0; i--)
        {
            if (!emitters[i].IsAlive())
            {
                emitters[i].Dispose();
                emitters.RemoveAt(i);
            }
        }
        if (emitters.Count == 0)
        {
            return;
        }
        IRenderTarget target = renderer.Device.CurrentRenderTarget;
        glare.RenderLightSources(emitters);
        if (target != null)
        {
            target.Activate();
        }
        glare.CollectRenderItems(emitters, renderer, time, background, depthList);
    }

    /// <summary>
    /// Drops every cloud.
    /// </summary>
    public void Clear()
    {
        foreach (ParticleEmitter emitter in emitters)
        {
            emitter.Dispose();
        }
        emitters.Clear();
    }

    /// <summary>
    /// The number of clouds.
    /// </summary>
    public long GetCount()
    {
        return emitters.Count;
    }

    /// <summary>
    /// The number of smoke particles over all clouds.
    /// </summary>
    public long GetTotalSize()
    {
        long total = 0;
        foreach (ParticleEmitter emitter in emitters)
        {
            total += emitter.GetParticleCount();
        }
        return total;
    }

    /// <summary>
    /// The number of lights reaching the clouds, counted once per cloud they reach.
    /// </summary>
    public long GetTotalCount()
    {
        long total = 0;
        foreach (ParticleEmitter emitter in emitters)
        {
            total += emitter.lightSources.Count;
        }
        return total;
    }
}
