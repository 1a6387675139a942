/*
 * Renders a blinking flare billboard at the parent's position and starts an eruption child, whose
 * duration sets how long the flare lives. Once that time has passed, the node is marked finished.
 */
using System;
using ZalraLix.Effects;
using SlimDX;
using SlimEngine;

namespace ZalraLix.Effect_Simulation
{
	class BengalSim: NodeSimulator
	{
		Bengal node;

		Billboard flarebill;

		float RealDuration;

		float blinkOffset;
		float blinkFrequency;

		float BaseIntensity;

		public BengalSim(Manager man, Bengal node, NodeSimulator parent, SimulationArgs launchArgs)
		{
			this.node = node;

			this.flarebill = man.Graphics.GetFlareBillboard();
			float flare_size_mult = MyRandom.GetGaussianFloat(80, 7);
			this.flarebill.Scaling *= Matrix.Scaling(flare_size_mult, flare_size_mult, flare_size_mult);

			blinkOffset = MyRandom.GetFloat(0, Math.PI * 2);
			blinkFrequency = MyRandom.GetGaussianFloat(5, 2);

			BaseIntensity = MyRandom.GetGaussianFloat(0.05F, 0.015F);


			// This value is overwritten at the end of the constructor by the eruption child's
			// duration, so the flare lasts exactly as long as the eruption.
			RealDuration = MyRandom.GetGaussianFloat(1, 0.07F) * node.Duration;


			var eruption = node.GetEruption();
			EruptionSimulator sim = NodeSimulator.Create(man, eruption, parent, launchArgs) as EruptionSimulator;
			this.AddChild(sim);

			RealDuration = sim.RealDuration;
		}

		public override void Simulate(Manager manager, SimulationArgs simArgs)
		{

			if (simArgs.LocalTime > RealDuration)
			{
				Finished = true;
			}
			else
			{
				if (simArgs.LocalTime + 0.1F < RealDuration)
				{
					flarebill.Position = simArgs.ParentPosition;


					// Intensity swings between 0.7 and 1.3 times the base intensity. For example,
					// a base of 0.05 at a sine peak gives 0.065, so a red channel of 200 becomes
					// 13.
					float intensity = this.BaseIntensity * (1 + (float)Math.Sin(blinkFrequency * simArgs.LocalTime + blinkOffset) * 0.3F);
					
					System.Drawing.Color c = node.Color.GetSystemColor();
					flarebill.SetColor((int)(c.R * intensity), (int)(c.G * intensity), (int)(c.B * intensity));

					manager.Graphics.RenderBillboard(flarebill, float.MaxValue);
				}
			}
			base.Simulate(manager, simArgs);
		}
	}
}
