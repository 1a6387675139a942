/*
 * Builds GPU-backed Particle renderables from simulated fireworks particle data. EmitCues splits a
 * ParticleData into renderables. The main tail becomes one renderable. Child effects are first
 * moved to their spawn points on the parent trajectory and then grouped into one renderable per
 * ParticleTypeEnum value. Every tail particle of the main data and its children is then flattened
 * into a single sparks renderable. CreateRenderable jitters vertex colours, samples 100 vertices
 * to derive a ScaledParticle description, takes vertex memory from vertexPool and picks
 * SparkEffect or TailEffect. A video-memory shortage is reported through FitIntoVRAM and surfaces
 * as a false return from EmitCues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SlimDX;
using SlimDX.Direct3D9;
using SlimEngine;
using ZalraLix.Effects;

namespace ZalraLix
{
    /// <summary>
    /// Builds renderable particle cues for fireworks effects
    /// </summary>
    sealed class ParticleCueBuilder : IDisposable
    {
        public ComplexMaterial BaseMaterial;
        public ComplexMaterial AltMaterial;
        public TailEffect TailEffect;
        public TailEffect SparkEffect;
        public TailEffect TextureEffect;
        internal GeometryPool<ParticleVertex> vertexPool;

        private DXTexture crackleLightTexture;

        public ParticleCueBuilder(MyDevice device,
            ResourcePool resourcePool,
            ComplexMaterial singleParticle,
            DXTexture noiseTexture,
            ComplexMaterial singleParticleAlt,
            bool useSM3,
            bool useSharedParticleVertexBuffers)
        {
            BaseMaterial = singleParticle;
            AltMaterial = singleParticleAlt;
            // The crackle light texture fills all three texture slots of TextureEffect, and that
            // effect is passed to every Particle built here.
            crackleLightTexture = resourcePool.LoadTexture(
                GlobalSettings.GetSkyboxesRoot() + @"CrackleLight.png", true);

            vertexPool = new GeometryPool<ParticleVertex>(resourcePool, useSharedParticleVertexBuffers);

            // A caller's request for shader model 3 is dropped when the device's vertex shader
            // version is below 3.0, so TailEffect then gets false as well.
            if (device.Capabilities.VertexShaderVersion < new Version(3, 0))
            {
                useSM3 = false;
            }

            // The three effects differ only in their textures and in the three trailing flags.
            // TailEffect takes the caller's SM3 choice, while the other two always pass false in
            // that position.
            TailEffect = new TailEffect(resourcePool,
                singleParticle.MultiTextures[0], singleParticle.MultiTextures[1],
                noiseTexture, useSM3, false, true);
            SparkEffect = new TailEffect(resourcePool,
                singleParticle.MultiTextures[0], singleParticle.MultiTextures[1],
                noiseTexture, false, false, false);
            TextureEffect = new TailEffect(resourcePool,
                crackleLightTexture, crackleLightTexture, crackleLightTexture,
                false, true, true);
        }

        /// <summary>
        /// Linear interpolation Start + Part/Total * Range, with Total 0 returning 0 instead of
        /// dividing by zero. For example, Start 2, Range 4, Total 8 and Part 2 give 2 + 0.25 * 4 =
        /// 3.
        /// </summary>
        static private float PartOverTotalFn(float Start, float Range, int Total, int Part)
        {
            if (Total == 0)
                return 0f;
            return (float)Part / (float)Total * Range + Start;
        }
        /// <summary>
        /// Props the new life span.
        /// </summary>
        /// <param name="vertices">The vertices.</param>
        /// <param name="index">The index.</param>
        /// <param name="count">The count.</param>
        /// <param name="newFirstTime">The new first time.</param>
        /// <param name="newLastTime">The new last time.</param>
        static private unsafe void CutTime(ParticleVertex[] vertices, int index, int count, float newFirstTime, float newLastTime)
        {
            // Shifts each vertex in [index, index + count) back by a time spread evenly from
            // newFirstTime towards newLastTime. Vertex i is shifted by newFirstTime + i * range /
            // count. With first 0, last 1 and count 4, the shifts are 0, 0.25, 0.5 and 0.75, so
            // the last vertex never reaches newLastTime. The array is changed in place, and values
            // are rounded to Half on store.
            int i = 0;
            float range = newLastTime - newFirstTime;
            for (int j = index; j < index + count; ++j)
            {
                fixed (ParticleVertex* thisVertexP = &vertices[j])
                {
                    thisVertexP->timeOffset =
                        (Half)((float)thisVertexP->timeOffset - PartOverTotalFn(newFirstTime, range, count, i));
                    // time of life start of peak illumination
                    thisVertexP->momentOfIllumination = (Half)0f;
                    ++i;
                }
            }
        }

        /// <summary>
        /// Returns null with FitIntoVRAM true when the lists hold no vertices, and null with
        /// FitIntoVRAM false when an OutOfVideoMemoryException is caught. Otherwise it returns a
        /// Particle whose geometry holds every vertex of every array, in list order.
        /// </summary>
        private unsafe Particle CreateRenderable(ITimer SawtoothTimerTime, ComplexMaterial MMaterial,
            Vector3 Position, IList<ParticleVertex[]> particles, ParticleTypeEnum ParticleType, float UseParticle, bool RandomTextureRotation, TimedValue Timing, DisposableBag Fx, out bool FitIntoVRAM)
        {
            // The fog density is read once here and later scales the average life into dur.
            float sct = GlobalSettings.GetInstance().GetFogDensity();

            int UsedCount = 0;
            float LastMomentOfDeath = 0f, FirstSpawnTime = float.MaxValue;
            // First pass over every vertex. A vertex's spawn time is its negated timeOffset. The
            // pass records the earliest spawn and the latest death (spawn + momentOfDeath). It
            // also scales RGB by a random factor in 0.75–1 and leaves alpha as it was. The
            // caller's arrays are modified in place.
            foreach (ParticleVertex[] vertices in particles)
            {
                UsedCount += vertices.Length;

                if (vertices.Length == 0)
                    continue;

                for (int n = 0; n != vertices.Length; ++n)
                {
                    fixed (ParticleVertex* V = &vertices[n])
                    {
                        float SpawnTime = -(float)V->timeOffset;
                        if (SpawnTime + (float)V->momentOfDeath > LastMomentOfDeath)
                            LastMomentOfDeath = SpawnTime + (float)V->momentOfDeath;
                        if (SpawnTime < FirstSpawnTime)
                            FirstSpawnTime = SpawnTime;
                        Color4 Col = new Color4(V->Color);
                        float rnd = MyRandom.GetFloat(0.75f, 1f);
                        Col.Red = Col.Red * rnd;
                        Col.Green = Col.Green * rnd;
                        Col.Blue = Col.Blue * rnd;
                        V->Color = Col.ToArgb();
                    }
                }
            }

            // No vertices means there is nothing to draw, but no memory failed either, so callers
            // continue rather than abort.
            if (UsedCount == 0)
            {
                FitIntoVRAM = true;
                return null;
            }

            // Statistics come from 100 randomly drawn vertices rather than from all of them, so
            // the cost stays fixed however many particles there are.
            int num = 100;
            float Brightness = 0;
            Color4 avgCol = new Color4();
            // find startUp and flashTime to determine time till sawtooth repeats
            float minSpawn = float.MaxValue;
            float maxlife = float.MinValue;
            Vector3 avgpos = Vector3.Zero;
            Vector3 avgpos2 = Vector3.Zero;
            Vector3 avgvel = Vector3.Zero;
            float avglife = 0;
            float avgRadius = 0;
            float avgNetSpeed = 0;
            float minlife = 10000f;
            float maxlife2 = 0;

            for (int n = 0; n != num; ++n)
            {
                ParticleVertex[] vertices = MyRandom.GetElement(particles);
                // An empty array picked at random is skipped and the draw repeated, so the sums
                // always hold the full 100 samples. UsedCount above guarantees a non-empty array.
                if (vertices.Length == 0)
                {
                    --n;
                    continue;
                }
                ParticleVertex V = MyRandom.GetElement(vertices);

                Color4 Col = new Color4(V.Color);

                Brightness += (float)V.Brightness;
                avgCol += Col;

                // minSpawn is the earliest illumination moment shifted by the vertex's offset, and
                // maxlife is the latest end of life measured the same way.
                minSpawn = Math.Min(minSpawn, (float)V.momentOfIllumination - (float)V.timeOffset);
                maxlife = Math.Max(maxlife, V.Life - (float)(V.timeOffset));

                avgpos += V.Position;
                avgRadius += (float)V.Size;
                avglife += V.Life;
                if (V.Life < minlife) minlife = V.Life;
                if (V.Life > maxlife2) maxlife2 = V.Life;
                avgvel += V.Velocity;
                Vector3 EndPos;
                // EndPos is where the vertex would be at the end of its life. Averaging start and
                // end positions lets the ScaledParticle below sit at their midpoint.
                ParticleMovementDescription.GetPosition(out EndPos, &V, V.Life - (float)(V.timeOffset));
                avgpos2 += EndPos;

                Vector3 DistVec2;
                float MidAirAverageSpeed;
                // This is the straight-line distance between the start and end positions, summed
                // and then averaged over the samples.
                Vector3.Subtract(ref V.Position, ref EndPos, out DistVec2);
                MidAirAverageSpeed = DistVec2.Length();

                avgNetSpeed += MidAirAverageSpeed;
            }
            // Dividing by num is exact because the resampling loop above always collects exactly
            // 100 samples.
            avgRadius /= num;
            avglife /= num;
            avgvel /= (float)num;
            avgpos /= (float)num;
            avgpos2 /= (float)num;
            avgNetSpeed /= num;

            // fdur is capped by the shortest sampled life. For example, with minlife 1, maxlife 3,
            // avglife 2 and UseParticle 0.37, the second term is 3 − 0.74 = 2.26, so fdur = 1.
            float dur = sct * avglife;
            float fdur = Math.Min(minlife, maxlife - avglife * UseParticle);

            float duration = maxlife - minSpawn;

            float BrightnessFac;

            // flash according to
            // total number of particles : flash has to be longer if large number of particles can be seen for a long time
            // large life : flash has to be longer for particle with large life
            if (duration == 0)
            {
                BrightnessFac = 0;
            }
            else
            {
                // Counts below 1000 are treated as 1000. For example, UsedCount 500, avglife 2,
                // duration 4 and avgRadius 10 give (1 + 5) * 0.5 / 5 + 0.1 = 0.7. A zero duration
                // is guarded above and gives 0.
                BrightnessFac = (1f + Math.Max(UsedCount, 1000) * 0.005f) * (avglife / duration) / 5f + avgRadius / 100f;
            }

            // The description gets the midpoint of the average start and end positions, the
            // average colour, and the average brightness scaled by BrightnessFac.
            ScaledParticle MoveDesc = new ScaledParticle(avgpos + (avgpos2 - avgpos) / 2f,
                avgCol * (1f / num), Brightness / num * BrightnessFac, LastMomentOfDeath,
                minSpawn, dur, fdur, maxlife, avgNetSpeed);

            try
            {
                // Allocation may throw OutOfVideoMemoryException. That exception is caught below
                // from anywhere in this block, and null is returned with FitIntoVRAM false.
                PooledGeometry<ParticleVertex> Vert = vertexPool.Allocate(UsedCount);

                Particle R = new Particle(SawtoothTimerTime, MMaterial, AltMaterial, null, TextureEffect,
                    Vert, FirstSpawnTime, LastMomentOfDeath, UseParticle,
                    ParticleType, MoveDesc, RandomTextureRotation, Timing);
                R.Position = Position;
                R.SetSpeed(Timing.GetDuration());

                // Every vertex array in particles is written in sequence into the pooled geometry,
                // UsedCount vertices in total.
                R.vertexBuffer.GetGeometry().SetData(particles, UsedCount);
                SceneObject sceneObject = new SceneObject((IRenderable)R.vertexBuffer.GetGeometry(),
                    MMaterial, Matrix.Translation(Position));
                sceneObject.TransformationEncodedInGeometry = true;
                R.sceneObject = sceneObject;

                // Sparks get SparkEffect, and every other particle type gets TailEffect.
                if (ParticleType == ParticleTypeEnum.Sparks)
                {
                    R.SetMaterial(SparkEffect);
                }
                else
                {
                    R.SetMaterial(TailEffect);
                }
                FitIntoVRAM = true;
                return R;
            }
            catch (OutOfVideoMemoryException)
            {
                FitIntoVRAM = false;
                return null;
            }
        }

        // combine particle data from tail into the pool
        static private unsafe void CopyParticlesInto(ParticleData T, ref int b, ParticleVertex[] c)
        {
            // Tail q takes its parent vertex from T.Vertices[q % length], so surplus tails wrap
            // around to earlier vertices. The tail's time window is StartRatio..EndRatio of the
            // parent's Life. The tail's own particle array is time-cut in place and then copied
            // into c at position b. b advances by each copied particle, so the caller's pointer
            // ends just past the last one written, and c must have room for every tail particle.
            for (int q = 0; q < T.GetTails().Count; ++q)
            {
                NewTail Tail = T.GetTails()[q];

                fixed (ParticleVertex* V = &T.Vertices[q % T.Vertices.Length])
                {
                    float StartTime = Tail.StartRatio * (float)V->Life;
                    float EndTime = Tail.EndRatio * (float)V->Life;
                    CutTime(T.GetTails()[q].Particles, 0, Tail.Particles.Length, StartTime, EndTime);

                    Array.Copy(Tail.Particles, 0, c, b, Tail.Particles.Length);

                    // for every particle, update position to that of undisturbed trajectory and add current position to position
                    for (int i = 0; i != Tail.Particles.Length; ++i)
                    {
                        fixed (ParticleVertex* Vert = &c[b])
                        {
                            // The parent's offset is added only to the copies in c, so the tail
                            // arrays keep just the CutTime shift. The copy's position is then
                            // placed on the parent trajectory at the copy's age.
                            Vert->timeOffset = (Half)((float)Vert->timeOffset + (float)V->timeOffset);

                            float CurrentAge = -(float)Vert->timeOffset;

                            // set start position with respect to wind influence
                            ParticleMovementDescription.GetPosition(out Vert->Position, V, CurrentAge);
                        }
                        ++b;
                    }
                }
            }
        }

        /// <summary>
        /// Create renderables with particles taken from TailInfo. Note that the elements of TailInfo are modified.
        /// </summary>
        internal unsafe bool EmitCues(ITimer SawtoothTimerTime, IList<Particle> Renderables,
            ParticleData TailInfo, Vector3 cuePosition, DisposableBag Fx)
        {
            // Null or empty vertex data returns true with nothing added, which counts as success
            // rather than a memory failure.
            if (TailInfo.Vertices == null || TailInfo.Vertices.Length <= 0)
                return true;

            // TotPartCount sums the tail particles of the main data and of every child effect.
            // This matches exactly what the CopyParticlesInto calls below write into the flat
            // array.
            int TotPartCount = 0;
            foreach (NewTail t in TailInfo.GetTails())
                TotPartCount += t.Particles.Length;

            if (TailInfo.children != null)
            {
                foreach (List<ParticleData> Effects in TailInfo.children)
                {
                    foreach (ParticleData effect in Effects)
                    {
                        foreach (NewTail t in effect.GetTails())
                            TotPartCount += t.Particles.Length;
                    }
                }
            }

            // main tail
            if (TailInfo.IsAlive() && TailInfo.Vertices.Length > 0)
            {
                bool FitIntoVRAM;
                Particle R = CreateRenderable(SawtoothTimerTime,
                    BaseMaterial, cuePosition,
                    new ParticleVertex[][] { TailInfo.Vertices }, TailInfo.GetParticleType(), TailInfo.GetLifetime(),
                    TailInfo.IsAttached(), TailInfo.GetTiming(), Fx,
                    out FitIntoVRAM);
                if (R != null)
                    Renderables.Add(R);
                if (!FitIntoVRAM)
                    return false;
            }

            if (TailInfo.children != null && TailInfo.children.Count > 0)
            {
                // move all effect objects to their spawn location
                foreach (List<ParticleData> EffectsObject in TailInfo.children)
                {
                    // Child effect i belongs to main vertex i, so only the first min(count,
                    // vertices) effects of each group are placed. For example, spawnT 1.2 and
                    // timeOffset −0.5 give currentT 1.7, and every vertex of that effect gets
                    // timeOffset −1.7 at that trajectory position.
                    for (int i = 0, m = Math.Min(EffectsObject.Count, TailInfo.Vertices.Length); i < m; ++i)
                    {
                        fixed (ParticleVertex* f = &TailInfo.Vertices[i])
                        {
                            float spawnT = f->CracklingSpawnTimeLocal;

                            float currentT = spawnT - (float)f->timeOffset;

                            // set start position with temporal wind influence
                            Vector3 CurrentPosition;
                            ParticleMovementDescription.GetPosition(out CurrentPosition, f, currentT);

                            {
                                ParticleData CurrentEffect = EffectsObject[i];
                                for (int j = 0, n = CurrentEffect.Vertices.Length; j < n; ++j)
                                {
                                    CurrentEffect.Vertices[j].Position = CurrentPosition;
                                    // give spawntime of effect the offset
                                    CurrentEffect.Vertices[j].timeOffset = (Half)(-currentT);
                                }
                            }
                        }
                    }
                }
                // add all particles from all effect objects
                foreach (ParticleTypeEnum p in Enum.GetValues(typeof(ParticleTypeEnum)))
                {
                    // Each particle type collects the living effects of that type across all
                    // groups into one renderable. A type with no such effects yields an empty
                    // list, which CreateRenderable answers with null, so nothing is added.
                    List<ParticleVertex[]> vertices = new List<ParticleVertex[]>();
                    foreach (List<ParticleData> EffectsObject in TailInfo.children)
                    {
                        foreach (ParticleData effect in EffectsObject)
                        {
                            if (effect.GetParticleType() == p && effect.IsAlive())
                            {
                                vertices.Add(effect.Vertices);
                            }
                        }
                    }

                    bool FitIntoVRAM;
                    Particle R = CreateRenderable(SawtoothTimerTime, BaseMaterial,
                        cuePosition, vertices, p, 0.37f, false, new TimedValue(Tail.ParticleMass), Fx, out FitIntoVRAM);
                    if (R != null)
                        Renderables.Add(R);
                    if (!FitIntoVRAM)
                        return false;
                }
            }

            // array that will hold all the particles that are going to be used in the renderable
            int Pointer = 0;
            ParticleVertex[] Particles = new ParticleVertex[TotPartCount];
            CopyParticlesInto(TailInfo, ref Pointer, Particles);
            // add parts of all effects
            if (TailInfo.children != null)
            {
                // for all effect groups
                foreach (List<ParticleData> EffectObject in TailInfo.children)
                {
                    // for all individual effect spawn locations
                    foreach (ParticleData e in EffectObject)
                    {
                        CopyParticlesInto(e, ref Pointer, Particles);
                    }
                }
            }

            // All tail particles are emitted together as one Sparks renderable, with a fixed
            // UseParticle of 0.37 and timing from Tail.ParticleMass.
            if (Particles.Length > 0)
            {
                bool FitIntoVRAM;
                Particle R = CreateRenderable(SawtoothTimerTime, BaseMaterial,
                    cuePosition, new ParticleVertex[][] { Particles }, ParticleTypeEnum.Sparks, 0.37f, false,
                    new TimedValue(Tail.ParticleMass), Fx, out FitIntoVRAM);
                if (R != null)
                    Renderables.Add(R);
                if (!FitIntoVRAM)
                    return false;
            }

            // Reaching here means every created renderable fitted into video memory.
            return true;
        }

        internal unsafe Particle CreateSingleTailCue(ITimer SawtoothTimerTime, NewTail Tails,
            float TimeOffset, BallisticSimulator MoveDesc, DisposableBag fx, out bool FitIntoVRAM)
        {
            ParticleVertex[] Vertices;

            // The tail's particles are copied first, so CutTime and the position overwrite leave
            // Tails.Particles untouched. The time window is StartRatio..EndRatio of TimeOffset.
            float StartTime = TimeOffset * Tails.StartRatio;
            float EndTime = TimeOffset * Tails.EndRatio;
            Vertices = new ParticleVertex[Tails.Particles.Length];
            Tails.Particles.CopyTo(Vertices, 0);

            CutTime(Vertices, 0, Vertices.Length, StartTime, EndTime);
            {
                // One simulated state is requested per particle over the same window, and particle
                // i takes the position of state i. The renderable is then built at the origin as
                // sparks.
                IList<RK4PositionIntegrator.State> Pos = MoveDesc.GetPositions(StartTime, EndTime, Tails.Particles.Length);
                for (int i = 0; i < Vertices.Length; ++i)
                {
                    fixed (ParticleVertex* Vertex = &Vertices[i])
                    {
                        Vertex->Position = Pos[i].Position;
                    }
                }
            }

            return CreateRenderable(SawtoothTimerTime,
                BaseMaterial, Vector3.Zero,
                new ParticleVertex[][] { Vertices }, ParticleTypeEnum.Sparks, 0.37f, false,
                new TimedValue(Tail.ParticleMass), fx, out FitIntoVRAM);
        }

        /// <summary>
        /// Pushes the current contrast and fog density into TailEffect and TextureEffect, then
        /// advances both effects' sawtooth time to TotalMilliseconds.
        /// </summary>
        internal void UpdateTailSettings(GlobalSettings FWsettings, double TotalMilliseconds)
        {
            TailEffect.GetContrastParameter().Set(FWsettings.GetContrastLevel());
            TailEffect.GetFogDensityParameter().Set(FWsettings.GetFogDensity());
            TextureEffect.GetContrastParameter().Set(FWsettings.GetContrastLevel());
            TextureEffect.GetFogDensityParameter().Set(FWsettings.GetFogDensity());

            TailEffect.SawtoothTime(TotalMilliseconds);
            TextureEffect.SawtoothTime(TotalMilliseconds);
        }

        #region IDisposable Members

        /// <summary>
        /// The pool field is nulled after disposal, so a second Dispose call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (vertexPool != null)
            {
                vertexPool.Dispose();
            }
            vertexPool = null;
        }

        #endregion
    }
}
