/*
 * Holds a cloud of billboard particles placed as offsets around a movable position, with an age, a
 * lifetime and a fade curve. CreateRandom, CreateSpray and CreateRing fill ParticleSnapshot arrays
 * with different layouts. The constructor stamps each particle's array index into kind, and
 * BuildBillboards uses that kind to pick the particle's SlotKey from every light source. Once per
 * call, BuildBillboards adds up the lighting from the lights, adds an ambient term driven by wind,
 * and applies fade and growth, giving one tinted ColorTransform per particle. The bounding queries
 * use the starting offsets widened by half the average particle size, and queued cue items are
 * handed out once through FlushPendingItems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalraLix;
using SlimDX;
using SlimEngine;

internal sealed partial class ParticleEmitter : ILitObject, IDisposable
{
    private static Vector3 driftDirection = new Vector3(-1.7f, 0.6f, 0.4f);
    private static Vector3 upDirection = new Vector3(0f, 1f, 0f);

    /// <summary>
    /// Each SlotKey array is indexed by particle kind, so it needs an entry for every kind present;
    /// otherwise BuildBillboards throws IndexOutOfRangeException.
    /// </summary>
    public Dictionary<LightSource, SlotKey[]> lightSources = new Dictionary<LightSource, SlotKey[]>();
    public ParticleSnapshot[] particles;
    public float age;
    /// <summary>
    /// Each instance draws its own lifetime from MyRandom.GetFloat(12, 16); IsAlive and the
    /// fade-out both measure age against it.
    /// </summary>
    public float lifetime = MyRandom.GetFloat(12f, 16f);
    public float fadeInRatio = 0.2f;
    public float brightness = 0.17f;
    private float fadeInTime = 0.04f;
    public readonly EffectCollection behavior;
    public ParticleBuffer buffer;
    private float wind;
    private IList<CueItem> pendingItems;
    private Vector3 position;

    public ParticleEmitter(ParticleSnapshot[] snapshots, Vector3 origin)
    {
        SetPosition(origin);
        particles = snapshots;
        for (int c = 0; c < particles.Length; c++)
        {
            // kind keeps the original index even after TruncateToFirst, which keeps particle 0 and
            // so kind 0.
            particles[c].kind = c;
        }
        behavior = new SnapToNearestPoint(this);
    }

    public Vector3 Position
    {
        get
        {
            return position;
        }
    }

    public void SetPosition(Vector3 value)
    {
        position = value;
    }

    public bool IsAlive()
    {
        return age < lifetime;
    }

    public int GetParticleCount()
    {
        return particles.Length;
    }

    public float GetFadeFactor(int index)
    {
        // Fade-out begins at 30% of the lifetime. With lifetime 14, fadeOutStart is 4.2. At age
        // 0.02 the factor is 0.02/0.04 = 0.5; at age 9.1 it is (14-9.1)/(14-4.2) = 0.5. Past the
        // lifetime the factor turns negative, and BuildBillboards clamps that to zero alpha.
        float fadeOutStart = lifetime * 0.3f;
        if (age < fadeInTime)
        {
            return age / fadeInTime;
        }
        if (age > fadeOutStart)
        {
            return (lifetime - age) / (lifetime - fadeOutStart);
        }
        return 1f;
    }

    public static ParticleEmitter CreateRandom(Vector3 origin, int count)
    {
        var snapshots = new ParticleSnapshot[count];
        for (int d = 0; d < snapshots.Length; d++)
        {
            snapshots[d] = new ParticleSnapshot
            {
                size = MyRandom.GetFloat(4f, 7f),
                brightness = MyRandom.GetRadian()
            };
            MyRandom.GetVector3WithinRadius(3f, 5f, out snapshots[d].position);
        }
        return new ParticleEmitter(snapshots, origin);
    }

    private static void InitializeParticles(ParticleSnapshot[] snapshots, float size)
    {
        for (int c = 0; c < snapshots.Length; c++)
        {
            // The Gaussian factor is clamped to [0.6, 1.4], so sizes stay within 60–140% of the
            // given size.
            snapshots[c].size = size * ExtensionMethodsShared.ClampTo(MyRandom.GetGaussianFloat(1f, 0.1f), 0.6f, 1.4f);
            snapshots[c].brightness = MyRandom.GetRadian();
            // opacity is used in BuildBillboards as the growth rate (currentSize = size + age *
            // opacity), not as a colour alpha.
            snapshots[c].opacity = MyRandom.GetFloat(0.8f, 1.2f);
        }
    }

    internal static ParticleEmitter CreateSpray(Vector3 origin, float strength)
    {
        // With strength 0.5 the spray has 70 + 25 = 95 particles and a radius of 2 + 2 = 4, so
        // start positions are drawn between radius 2 and 6.
        int count = 70 + ExtensionMethodsShared.Round(strength * 50f);
        var snapshots = new ParticleSnapshot[count];
        float radius = 2f + strength * 4f;
        InitializeParticles(snapshots, radius);
        for (int f = 0; f < snapshots.Length; f++)
        {
            MyRandom.GetVector3WithinRadius(radius - 2f, radius + 2f, out snapshots[f].position);
            Vector3 jitter;
            MyRandom.GetVector3WithinRadius(0f, 0.12f, out jitter);
            // The outward term scales with the start position, so particles that start farther out
            // drift away faster, on top of the shared drift and a small jitter.
            snapshots[f].direction = driftDirection + snapshots[f].position * MyRandom.GetFloat(0.1f, 0.2f) + jitter;
        }
        return new ParticleEmitter(snapshots, origin);
    }

    internal static ParticleEmitter CreateRing(Vector3 origin, float strength, ref Matrix transform)
    {
        Vector3 axis = new Vector3(0f, 1f, 0f);
        // TransformCoordinate also applies the matrix's translation, so the axis is the
        // transformed point (0,1,0), not just a rotated direction.
        Vector3.TransformCoordinate(ref axis, ref transform, out axis);
        int count = 10 + ExtensionMethodsShared.Round(strength * 10f);
        float size = 2f + ExtensionMethodsShared.Round(strength * 3f);
        var snapshots = new ParticleSnapshot[count];
        InitializeParticles(snapshots, size);
        for (int d = 0; d < count; d++)
        {
            float minDistance = 1f;
            float maxDistance = 4f;
            float distance = MyRandom.GetFloat(minDistance, maxDistance);
            snapshots[d].position = axis * distance;
            // relative maps distance 1..4 onto 0..1. Above 0.5, s runs from -1 to 1 and peaks the
            // spread at relative 0.75: 0.5 + 1.3 = 1.8, dropping back to 0.5 at relative 0.5 and
            // 1.
            float relative = (distance - minDistance) / (maxDistance - minDistance);
            float spread = 0.5f;
            if (relative > 0.5)
            {
                float s = (relative - 0.75f) * 4f;
                spread += (1f - s * s) * 1.3f;
            }
            Vector3 offset;
            MyRandom.GetVector3WithinRadius(0f, spread, 1.5707964f, 1.5707964f, out offset);
            Vector3.TransformCoordinate(ref offset, ref transform, out offset);
            // horizontal compares the offset's XZ length to the spread, so the (1 - horizontal)
            // term lifts particles near the axis more strongly upward.
            float horizontal = new Vector3(offset.X, 0f, offset.Z).Length() / spread;
            snapshots[d].position = snapshots[d].position + offset;
            snapshots[d].direction = snapshots[d].position + driftDirection * 0.5f + (1f - horizontal) * upDirection;
        }
        var emitter = new ParticleEmitter(snapshots, origin);
        // Ring emitters start at 0.17 * 1.8 = 0.306 brightness and fade in over 0.06 instead of
        // 0.04.
        emitter.brightness *= 1.8f;
        emitter.fadeInTime = 0.06f;
        return emitter;
    }

    internal void SetWind(float value)
    {
        wind = value;
    }

    internal void BuildBillboards(Camera camera, List<ColorTransform> output)
    {
        float lightScale = 8f;
        int index = 0;
        foreach (ParticleSnapshot particle in particles)
        {
            Vector3 light = default(Vector3);
            Vector3 worldPosition = particle.position + Position;
            foreach (LightSource source in lightSources.Keys)
            {
                SlotKey slot = lightSources[source][particle.kind];
                Vector3 toCamera = camera.Position - worldPosition;
                // A particle sitting exactly at the camera gets no direct light, since the view
                // direction cannot be normalized.
                if (toCamera.LengthSquared() != 0f)
                {
                    toCamera.Normalize();
                    Vector3 fromLight = worldPosition - source.GetPosition();
                    bool hasDirection = fromLight.LengthSquared() > 0f;
                    fromLight.Normalize();
                    float phase;
                    // A particle at the light's own position has no direction from the light, so
                    // it takes the full phase of 1.
                    if (!hasDirection)
                    {
                        phase = 1f;
                    }
                    else if (slot.GetFixedWeight() >= 0f)
                    {
                        phase = slot.GetFixedWeight();
                    }
                    else
                    {
                        phase = GlareRenderer.ComputePhase(fromLight, toCamera);
                    }
                    float falloff = MultiLightEffect.ComputeDistanceFalloff(source.GetPosition(), worldPosition);
                    light += slot.weight * phase * falloff * source.GetColor().ToVector3() * lightScale;
                }
            }
            light *= 0.75f;

            // The ambient term is capped at 0.25. With wind 0 and a light length of 0.5 it is
            // 0.15; with wind 1 it already hits the cap.
            float ambient = Math.Min(0.25f, 0.35f * wind + Math.Min(1.5f, light.Length()) * 0.3f);
            light += ambient * new Vector3(1f, 1f, 1f);

            float fade = GetFadeFactor(index);
            float startSize = particle.size;
            float currentSize = startSize + age * particle.opacity;
            // Particles grow linearly and their alpha falls in proportion. With size 5, opacity 1
            // and age 5: currentSize 10, shrink 0.5, alpha 0.17 * 0.5 = 0.085 before fade.
            float shrink = startSize / currentSize;
            float alpha = brightness * shrink;
            float clampedAlpha = Math.Max(0f, Math.Min(1f, alpha * fade));

            Color3 color = SlimEngine.ExtensionMethods.ToColor3(light);
            System.Drawing.Color tint = System.Drawing.Color.FromArgb(
                (int)(clampedAlpha * 255f),
                (int)ExtensionMethodsShared.ClampTo(color.Red * 255f, 0f, 255f),
                (int)ExtensionMethodsShared.ClampTo(color.Green * 255f, 0f, 255f),
                (int)ExtensionMethodsShared.ClampTo(color.Blue * 255f, 0f, 255f));
            // The drawn center moves linearly along direction over age, while GetPoints and the
            // bounds use only the starting offsets.
            Vector3 center = particle.position + Position + particle.direction * age;

            Matrix billboardTransform;
            // The particle's brightness field goes to GetTransformation as its final argument.
            Billboard.GetTransformation(BillboardAlignment.ViewPlane, Matrix.Scaling(currentSize, currentSize, currentSize), center, Matrix.Identity, camera, particle.brightness, out billboardTransform);

            var item = default(ColorTransform);
            item.SetTransform(billboardTransform);
            item.Tint = new Color4(tint);
            output.Add(item);
            index++;
        }
    }

    public Vector3[] GetPoints()
    {
        return particles.Select(p => p.position + Position).ToArray();
    }

    private float GetAverageRadius()
    {
        // Enumerable.Average throws on an empty sequence, so the bounding queries need at least
        // one particle.
        return particles.Average(p => p.size) / 2f;
    }

    public BoundingBox GetBoundingBox()
    {
        BoundingBox box = BoundingBox.FromPoints(GetPoints());
        float radius = GetAverageRadius();
        Vector3 margin = new Vector3(radius, radius, radius);
        box.Minimum = box.Minimum - margin;
        box.Maximum = box.Maximum + margin;
        return box;
    }

    public BoundingSphere GetBoundingSphere()
    {
        BoundingSphere sphere = BoundingSphere.FromPoints(GetPoints());
        sphere.Radius = sphere.Radius + GetAverageRadius();
        return sphere;
    }

    internal ParticleEmitter TruncateToFirst()
    {
        // Throws if the emitter has no particles. It returns this so the call can be chained after
        // a factory.
        particles = new ParticleSnapshot[] { particles[0] };
        return this;
    }

    public void GetNearestPointGuess(Vector3 point, out Vector3 nearestPoint, out bool isInside)
    {
        Matrix world = Matrix.Identity;
        // The nearest point is estimated on the bounding sphere, not on the individual particles.
        MyMath.GetClosestPoint(GetBoundingSphere(), ref world, point, out nearestPoint, out isInside);
    }

    internal void SetPendingItems(IList<CueItem> items)
    {
        pendingItems = items;
    }

    internal void FlushPendingItems(IList<CueItem> target)
    {
        // Pending items are handed out once and then cleared, so later calls add only what
        // behavior collects.
        if (pendingItems != null)
        {
            foreach (CueItem item in pendingItems)
            {
                target.Add(item);
            }
            pendingItems = null;
        }
        behavior.CollectItems(target);
    }

    internal void RemoveExpiredLights()
    {
        // Expired lights are collected into a list first, because removing keys from a Dictionary
        // while enumerating it throws.
        List<LightSource> expired = lightSources.Keys.Where(l => l.IsExpired()).ToList();
        foreach (LightSource light in expired)
        {
            lightSources.Remove(light);
        }
    }

    public void Dispose()
    {
        Utility.DisposeAndNull(ref buffer);
    }

    public struct SlotKey : IEquatable<SlotKey>
    {
        public float weight;

        public SlotKey(float weight)
        {
            this.weight = weight;
        }

        public float GetFixedWeight()
        {
            return -1f;
        }

        public bool Equals(SlotKey other)
        {
            // Equality and the hash both combine weight with GetFixedWeight, so the two stay
            // consistent for dictionary use.
            return weight == other.weight && GetFixedWeight() == other.GetFixedWeight();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is SlotKey))
            {
                return false;
            }
            return Equals((SlotKey)obj);
        }

        public override int GetHashCode()
        {
            return weight.GetHashCode() ^ GetFixedWeight().GetHashCode();
        }
    }

    public sealed partial class ParticleDistanceComparer : IComparer<ParticleSnapshot>
    {
        private SortDirection direction;
        private Vector3 origin;
        private Vector3 reference;

        public ParticleDistanceComparer(Vector3 origin, Vector3 reference)
        {
            SetOrigin(origin);
            SetReference(reference);
        }

        public SortDirection GetDirection()
        {
            return direction;
        }

        public void SetDirection(SortDirection value)
        {
            direction = value;
        }

        public Vector3 GetOrigin()
        {
            return origin;
        }

        public void SetOrigin(Vector3 value)
        {
            origin = value;
        }

        public Vector3 GetReference()
        {
            return reference;
        }

        public void SetReference(Vector3 value)
        {
            reference = value;
        }

        public int Compare(ParticleSnapshot x, ParticleSnapshot y)
        {
            // Squared distances keep the same order as real distances without a square root; each
            // particle is shifted by reference, then measured from origin.
            float distanceX = Vector3.DistanceSquared(x.position + GetReference(), GetOrigin());
            float distanceY = Vector3.DistanceSquared(y.position + GetReference(), GetOrigin());
            int result = distanceX.CompareTo(distanceY);
            if (GetDirection() == SortDirection.Descending)
            {
                // Descending just flips the sign of the ascending result.
                result = result * -1;
            }
            return result;
        }
    }
}
