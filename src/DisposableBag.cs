/*
 * Groups particles made for one owner and origin point so they can be disposed together. Tag and
 * CreationStack are public slots for callers to fill.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using SlimDX;

sealed class DisposableBag : IDisposable
{
    public object Tag;

    public List<Particle> Resources;

    public ParticleData Owner;

    public Vector3 Origin;

    public StackTrace CreationStack;

    public DisposableBag(ParticleData owner, Vector3 origin)
    {
        Owner = owner;
        Origin = origin;
    }

    public bool HasNoResources()
    {
        return Resources == null || Resources.Count == 0;
    }

    /// <summary>
    /// Disposing leaves the list empty but not null, so HasNoResources then reports true and a
    /// second Dispose finds nothing to dispose.
    /// </summary>
    public void Dispose()
    {
        if (Resources != null)
        {
            foreach (Particle particle in Resources)
            {
                particle.Dispose();
            }
            Resources.Clear();
        }
    }
}
