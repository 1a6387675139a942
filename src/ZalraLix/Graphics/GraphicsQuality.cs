/*
 * Turns a quality preset into rendering switches (bloom, bloom mode, motion blur, antialiasing,
 * shadows, smoke) that callers read as flags. It also builds the quality used for video rendering
 * from the current user settings. Particle render mode and mip mapping are fixed and do not vary
 * with the preset. IsMaximum compares an instance to a freshly built video quality, so its answer
 * follows the user settings at the moment of the call.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace ZalraLix.Graphics
{

	public class GraphicsQuality : IEquatable<GraphicsQuality>
	{
		public enum Preset
		{
			VeryHigh,
			High,
			Medium,
			Low,
		}

		public GraphicsQuality(Preset preset)
		{
			Smoke = false;

			// Shadows follow the user's shadow choice only when ShadowsAlwaysEnabled is set;
			// otherwise every preset starts with them off.
			if(GlobalSettings.CurrentUserSettings.ShadowsAlwaysEnabled)
				Shadows = GlobalSettings.CurrentUserSettings.ShadowsEnabled;
			else
				Shadows = false;
			// Example: Medium gives bloom on, motion blur off, antialiasing off and OneOne bloom
			// mode, while VeryHigh turns all three on and uses ScreenAlpha.
			Bloom = (preset != Preset.Low);
			MotionBlur = (preset == Preset.VeryHigh);
			DesiredAntialiasing = (preset == Preset.High) || (preset == Preset.VeryHigh);
			Antialiasing = DesiredAntialiasing;

			if(preset == Preset.VeryHigh || preset == Preset.High)
				BloomMode = BloomMode.ScreenAlpha; //Otherwise the smoke effects are over-bright
			else
				BloomMode = BloomMode.OneOne;
		}

		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		public ParticleRenderMode PRMode
		{
			get
			{
				return ParticleRenderMode.ZSorting;
			}
		}

		public BloomMode BloomMode { get; set; }
		public bool Shadows;
		public bool MotionBlur { get; private set; }
		public bool Smoke { get; private set; }
		public bool Bloom { get; private set; }
		public bool DesiredAntialiasing { get; set; }
		public bool Antialiasing { get; set; }

		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		public bool MipMapping
		{
			get
			{
				return false;
			}
		}

		public static GraphicsQuality VideoRenderingQuality
		{
			get
			{
				GraphicsQuality q = new GraphicsQuality(GlobalSettings.CurrentUserSettings.QualityForVideoRendering);
				q.Smoke = GlobalSettings.CurrentUserSettings.SmokeEnabled; //To include the smoke effect
				q.Shadows = GlobalSettings.CurrentUserSettings.ShadowsEnabled;
				return q;
			}
		}

		public bool Equals(GraphicsQuality obj)
		{
			// Shadows is not part of this comparison, so two instances that differ only in shadows
			// count as equal.
			return PRMode == obj.PRMode && BloomMode == obj.BloomMode && MotionBlur == obj.MotionBlur &&
			       Smoke == obj.Smoke && Bloom == obj.Bloom && Antialiasing == obj.Antialiasing &&
			       DesiredAntialiasing == obj.DesiredAntialiasing;
		}

		public bool IsMaximum
		{
			get
			{
				return Equals(VideoRenderingQuality);
			}
		}
	}
}
