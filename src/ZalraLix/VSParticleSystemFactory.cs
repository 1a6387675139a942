/*
 * Turns simulated fireworks data into renderable particle systems. The public CreateSystem splits
 * one NewParticleSystem into separate batches for main stars, for all tails together, and for
 * substars grouped by particle type. Each batch goes to the private CreateSystem, which fills a
 * pooled vertex buffer, estimates a light source by random sampling, and picks a vertex shader by
 * particle type. CreateAscentEffect builds a tail batch along a precalculated flight path. The
 * vertex buffer cache and the three shaders from the constructor are shared by every system this
 * factory creates.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using ZalraLix;

using SlimDX;

using SlimEngine;


using Vector3 = SlimDX.Vector3;
using Vector2 = SlimDX.Vector2;
using SlimDX.Direct3D9;
using ZalraLix.Effect_Simulation;
using SlimEngine.Helper;
using ZalraLix.Graphics;

#endregion

namespace ZalraLix {
	class VSParticleSystemFactory {

		public ComplexMaterial particleMaterial;
        public ComplexMaterial bloomParticleMaterial;
		public ParticleVertexShader mainVS;
        public ParticleVertexShader sparkMainVS;
		public ParticleVertexShader bloomVS;
		
		private ResourcePool Pool;
		private GlobalSettings settings;

		/// <summary>
		/// Each created system takes one buffer from this cache through Pop, sized to its total
		/// particle count.
		/// </summary>
		VertexBufferCache<ParticleVertex> cache;
        DXTexture bloomTexture;

		public VSParticleSystemFactory ( MyDevice device, ResourcePool pool, 
			ComplexMaterial particleMaterial, DXTexture sparkTexture, ComplexMaterial bloomParticleMaterial, GlobalSettings settings, bool motionBlur, bool lowAllocation ) {
			this.settings = settings;
			this.Pool = pool;
			this.particleMaterial = particleMaterial;
            this.bloomParticleMaterial = bloomParticleMaterial;
            bloomTexture = pool.LoadTexture(GlobalSettings.ResourceDirectory + @"particle_bloom.png");
			cache = new VertexBufferCache<ParticleVertex>( pool, lowAllocation );
			// Below vertex shader 2.0, motion blur is turned off. Only mainVS receives the flag;
			// the other two shaders pass false in that argument.
			if (device.Capabilities.VertexShaderVersion < new Version(2,0))
				motionBlur = false;
			// This reads MultiTextures[0] and [1], so the particle material needs at least two
			// textures. bloomVS instead uses the bloom texture in all three texture slots.
			mainVS = new ParticleVertexShader (pool, device, particleMaterial.MultiTextures[0], particleMaterial.MultiTextures[1], sparkTexture, motionBlur, false, true );
            sparkMainVS = new ParticleVertexShader(pool, device, particleMaterial.MultiTextures[0], particleMaterial.MultiTextures[1], sparkTexture, false, false, false);
            bloomVS = new ParticleVertexShader(pool, device, bloomTexture, bloomTexture, bloomTexture, false, true, true);
		}

		/// <summary>
		/// Spreads tail particles evenly by linear interpolation: position / count * duration +
		/// start. With start 1, duration 2 and count 4, positions 0..3 give 1, 1.5, 2 and 2.5, so
		/// the end time itself is never reached. A count of 0 returns 0 instead of dividing by
		/// zero.
		/// </summary>
		float GetTailParticleTime( float tailStartTime, float tailDuration, int tailCount, int tailPosition ) {
			if (tailCount == 0)
				return 0;
			return ( ((float)tailPosition) / ( ((float)tailCount)) ) * tailDuration + tailStartTime;
		}

		/// <summary>
		/// Works in place on the given range. Elsewhere -timeOffset is treated as a particle's
		/// start time, so subtracting the interpolated time delays each successive particle
		/// further. The illumination moment is then reset to 0.
		/// </summary>
		unsafe void TransformTail ( ParticleVertex[] tailParticles, int arrayStartIndex, int count, float tailStartTime, float tailEndTime ) {
			int position = 0;
			float tailDuration = tailEndTime - tailStartTime;
			for (int i = arrayStartIndex; i < arrayStartIndex + count; i++) {
				fixed (ParticleVertex* particle = &tailParticles[i]) {
					particle->timeOffset -= GetTailParticleTime( tailStartTime, tailDuration, count, position );
					particle->momentOfIllumination = 0;
					position++;
				}
			}
		}

		/// <summary>
		/// Merges every vertex array into one system. It returns null when the arrays hold no
		/// particles at all. noMemoryError is set true at the start.
		/// </summary>
		unsafe VSParticleSystem CreateSystem (ITimer timer, ComplexMaterial material, Vector3 position, IList<ParticleVertex[]> vertices, ParticleTypeEnum type, float fadeOutRatio, bool coorChanging, out bool noMemoryError) {

			float fadeInRatio = GlobalSettings.Instance.FadeInRatio;
			int count = 0;
			float maxLife = 0, minStart = float.MaxValue;
			noMemoryError = true;

			// calculate max life and particle count
			for (int i = 0; i < vertices.Count; i++) {
				int subCount = vertices[i].Length;
				count += subCount;
				for (int p = 0; p < subCount; p++) {
					fixed (ParticleVertex* particle = &vertices[i][p]) {
						// Start time is the negated offset. maxLife tracks the latest start plus
						// death moment, and minStart tracks the earliest start.
						float startTimePositive = -particle->timeOffset;
						maxLife = Math.Max(startTimePositive + particle->momentOfDeath, maxLife);
						minStart = Math.Min(startTimePositive, minStart);
					}
				}
			}
			if (count == 0)
				return null;

			#region Create LightInfo from a lot of particles
			// The light estimate uses 100 random picks with replacement rather than every
			// particle.
			int lightingSampleCount = 100;

			float totalBrightness = 0;
			Color4 averageColor = new Color4();
			ParticleLightApproximation strengthInfo = new ParticleLightApproximation();
			strengthInfo.A = strengthInfo.B = float.MaxValue;
			strengthInfo.C = strengthInfo.D = float.MinValue;
			Vector3 avgPos = Vector3.Zero, avgTailEnd = Vector3.Zero, avgVelocity = Vector3.Zero;
			float avgSize = 0, avgLife = 0;

			for (int sample = 0; sample < lightingSampleCount; sample++) {
				ParticleVertex[] particleBatch = MyRandom.GetElement(vertices);
				// An empty array does not count as a sample. Because count > 0 at this point, some
				// array is non-empty, so picks eventually succeed.
				if (particleBatch.Length == 0) {
					sample--;
					continue;
				}
				ParticleVertex particle = MyRandom.GetElement((IList<ParticleVertex>)particleBatch);
				Color4 color = new Color4(particle.Color);

				totalBrightness += particle.Brightness;
				averageColor += color;
				// A is the earliest illumination time and D the latest end of life, both in
				// absolute time. B and C, set below, mark where the fade-in ends and the fade-out
				// begins.
				strengthInfo.A = Math.Min(strengthInfo.A, particle.momentOfIllumination - particle.timeOffset);
				strengthInfo.D = Math.Max(strengthInfo.D, particle.Life - particle.timeOffset);
				
				avgPos += particle.Position;
				avgSize += particle.Size;
				avgLife += particle.Life;
				avgVelocity += particle.Velocity;
				Vector3 paticleTailEndPos;
				ParticleMovementDescription.GetPosition(out paticleTailEndPos, &particle, particle.Life - particle.timeOffset);
				avgTailEnd += paticleTailEndPos;
			}
			avgSize /= lightingSampleCount;
			avgLife /= lightingSampleCount;
            avgVelocity /= ((float)lightingSampleCount);
			avgPos /= lightingSampleCount;
			avgTailEnd /= lightingSampleCount;
			strengthInfo.B = strengthInfo.A + fadeInRatio * avgLife;
            strengthInfo.C = strengthInfo.D - fadeOutRatio * avgLife;

			// The count is clamped to at least 1000, so nCount is at least 6. For 2000 particles
			// it is 11.
			float nCount = (1 + Math.Max(count, 1000) * 0.005f);

			// This is the average life as a fraction of the whole light window. With avgLife 2,
			// D-A 4, nCount 6 and avgSize 10, the estimated size is 6*0.5/5 + 10/100 = 0.7.
			float avgStarLife = avgLife / (strengthInfo.D - strengthInfo.A);
			float estimatedAverageSize = nCount * avgStarLife / 5 + avgSize / 100;

			// The light sits halfway between the mean position and the mean tail-end position. Its
			// color is the mean color, and its intensity is the mean brightness scaled by the size
			// estimate.
			strengthInfo.Info = new LightInfo(
				(avgPos + (avgTailEnd - avgPos) / 2),
				averageColor * (1f / lightingSampleCount),
				(totalBrightness / lightingSampleCount) * estimatedAverageSize
				);

			#endregion

			VSParticleSystem system = new VSParticleSystem(timer, material, this.bloomParticleMaterial, null, bloomVS, new CachedGeometryHandle<ParticleVertex>(), minStart, maxLife, fadeOutRatio, type, strengthInfo, coorChanging);
			system.Position = position;
			// The placeholder handle passed above is replaced here by a pooled buffer holding
			// exactly count vertices.
			system.geometry = cache.Pop(count);

			system.geometry.Value.SetData(vertices, count);

			system.sceneObject = new SceneObject(system.geometry.Value, material, Matrix.Identity);

            // Sparks use the shader built with different flags. Every other type shares mainVS.
            if (type == ParticleTypeEnum.Sparks)
			    system.Shader = sparkMainVS;
            else
                system.Shader = mainVS;

			return system;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="timer"></param>
		/// <param name="systemList"></param>
		/// <param name="system"></param>
		/// <param name="position">translation, relative to camera</param>
		/// <returns>false if not enough memory (out of memory)</returns>
		internal unsafe bool CreateSystem (ITimer timer, IList<VSParticleSystem> systemList, NewParticleSystem system, Vector3 position) {
			// success is returned false as soon as any batch reports an allocation failure.
			// Systems added before that point stay in systemList.
			bool success = true;
			if (system.Particles != null && system.Particles.Length > 0) {
				int tailParticlesCount = 0;
				foreach (var tail in system.Tails) {
					tailParticlesCount += tail.Particles.Length;
				}
				if (system.RenderMainStars && (system.Particles.Length > 0)) {
					systemList.Add(CreateSystem(timer, particleMaterial, position, new ParticleVertex[][] { system.Particles }, system.Type, system.FadeOutRatio, system.ColorChanging, out success));
					if (!success)
						return false;
				}
				// add tail star batches
				int partPosition = 0;
				// All tails are concatenated into one buffer, which becomes a single Sparks
				// system.
				ParticleVertex[] tailBatch = new ParticleVertex[tailParticlesCount];
				for (int tailIndex = 0; tailIndex < system.Tails.Count; tailIndex++) {
					NewTail tail = system.Tails[tailIndex];
					// Tails are paired with stars by index modulo the star count. For example,
					// with 5 tails and 3 stars, tail 4 follows star 1. The tail's time window is
					// its start and end ratio applied to that star's life.
					fixed (ParticleVertex* star = &system.Particles[tailIndex % system.Particles.Length]) {
						float tailStartTime = tail.StartRatio * star->Life,
						tailEndTime = tail.EndRatio * star->Life;

						// This changes the tail's own Particles array, not a copy, so the source
						// data keeps the shifted offsets.
						TransformTail(system.Tails[tailIndex].Particles, 0, tail.Particles.Length, tailStartTime, tailEndTime);

						Array.Copy(tail.Particles, 0, tailBatch, partPosition, tail.Particles.Length);

						for (int i = 0; i < tail.Particles.Length; i++) {
							fixed (ParticleVertex* part = &tailBatch[partPosition]) {
								// Adding the star's offset makes the tail timing relative to the
								// star. Each tail particle is then placed where the star is at
								// that particle's start time, so the tail is laid along the star's
								// path.
								part->timeOffset += star->timeOffset;
								float timeOffset = -part->timeOffset;
								Vector3 partPositionVector;
								ParticleMovementDescription.GetPosition(out partPositionVector, star, timeOffset);
								part->Position = partPositionVector;
							}
							partPosition++;
						}
					}
				}
				if (tailBatch.Length > 0) {
					systemList.Add(CreateSystem(timer, particleMaterial, position, new ParticleVertex[][] { tailBatch }, ParticleTypeEnum.Sparks, 0.37f, false, out success));
					if (!success)
						return false;
				}
				// add stars for firecracker effects
				if (system.SubstarSystems != null && system.SubstarSystems.Count > 0) {
					// translate systems to position of parent stars 
					foreach (var list in system.SubstarSystems) {
						// Substar lists are matched to parent stars by index. Entries beyond the
						// number of stars are left untouched.
						for (int i = 0; i < Math.Min(list.Count, system.Particles.Length); i++) {
							fixed (ParticleVertex* originStar = &system.Particles[i]) {
								float timeOfParentDeath = originStar->CracklingSpawnTimeLocal;
								// The spawn moment is the parent's local crackling time plus the
								// parent's start time. Every substar particle is moved to the
								// parent's position at that moment and starts then.
								float originTimeOffset = timeOfParentDeath - originStar->timeOffset;// timeOffset seems to be < 0
								Vector3 spawnPosition;
								ParticleMovementDescription.GetPosition(out spawnPosition, originStar, originTimeOffset);
								// loop all substar systems, set their positions
								NewParticleSystem substar = list[i];
								for (int j = 0; j < substar.Particles.Length; j++) {
									substar.Particles[j].Position = spawnPosition;
									substar.Particles[j].timeOffset = -originTimeOffset;
								}
							}
						}
					}
					// the following is the same as for the above particle system, to make sure blending renders correctly

					foreach (ParticleTypeEnum type in Enum.GetValues(typeof(ParticleTypeEnum))) {
						// One combined system is built per particle type across all substar lists.
						// A type with no particles yields null and is skipped.
						List<ParticleVertex[]> particles = new List<ParticleVertex[]>();
						foreach (var list in system.SubstarSystems) {
							foreach (NewParticleSystem s in list) {
								if (s.Type == type) {
									particles.Add(s.Particles);
								}
							}
						}
						VSParticleSystem substarSystem = CreateSystem(timer, particleMaterial, position, particles, type, 0.37f, false, out success);
						if (!success)
							return false;
						if (substarSystem != null)
							systemList.Add(substarSystem);
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Unlike the tails in CreateSystem, the tail particles are copied here, so the source tail
		/// is left unchanged. The time window comes from the flight time scaled by the tail's
		/// ratios. The flight path is sampled once per particle, and each sample becomes that
		/// particle's position.
		/// </summary>
		internal unsafe VSParticleSystem CreateAscentEffect ( ITimer timer, NewTail tail, float flightTime, FlightSimulator flightSim, out bool success ) {
			float startTime = flightTime * tail.StartRatio;
			float endTime = flightTime * tail.EndRatio;
			ParticleVertex[] vertices = new ParticleVertex[tail.Particles.Length];
			tail.Particles.CopyTo(vertices, 0);
			var flightPath = flightSim.PrecalculateFlightPath(startTime, endTime, tail.Particles.Length);
			
			TransformTail(vertices, 0, vertices.Length, startTime, endTime);
			
			for (int i = 0; i < vertices.Length; i++) {
				fixed (ParticleVertex* p = &vertices[i]) {
					p->Position = (Vector3)flightPath[i].Position;
				}
			}

			// The system is placed at the origin because the positions already come from the
			// flight path.
			return CreateSystem(timer, particleMaterial, Vector3.Zero, new ParticleVertex[][]{ vertices}, ParticleTypeEnum.Sparks, 0.37f, false, out success);
		}

		/// <summary>
		/// Only mainVS and bloomVS receive these settings. sparkMainVS keeps whatever values it was
		/// constructed with.
		/// </summary>
		internal void Init (GlobalSettings settings, double particleSizeFactor) {
			this.mainVS.SizeDecline.Set(settings.ParticleSizeDecline);
			this.mainVS.FadeInRatioo.Set(settings.FadeInRatio);
            this.bloomVS.SizeDecline.Set(settings.ParticleSizeDecline);
			this.bloomVS.FadeInRatioo.Set(settings.FadeInRatio);
			this.mainVS.SetParticleSizeFactor(particleSizeFactor);
            this.bloomVS.SetParticleSizeFactor(particleSizeFactor);
		}
    }
}
