/*
 * Draws wave data into an OffscreenGraphics surface in a waveform color over a background color.
 * Vertical scaling maps a sample value into the surface height.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZalraLix;
using PyroSoundLib;
using SlimDX.Direct3D9;

namespace ZalraLix.UI
{
	public partial class WaveformRenderer : IDisposable
	{
		private OffscreenGraphics _OSG;
		private AbstractWaveDataReduction _data;
		public Color WaveformColor = Color.DarkBlue;
		public Color BackgroundColor = Color.LightGray;

		public WaveformRenderer(OffscreenGraphics osg, AbstractWaveDataReduction data)
		{
			this._OSG = osg;
			this._data = data;
		}
		public void DrawDataFilling()
		{
			// Supplies a predicate that always returns true.
			this.DrawDataFilling(() => true);
		}
		public void DrawDataFilling(Func<bool> keepGoing)
		{
			// Scales so the whole clip fills the surface width: 1000 px for 441000 samples at
			// 44100 Hz (10 s) gives 100 px per second.
			DrawData(_OSG.Size.Width / ((float)_data.NrSamples / (float)_data.sampleRate), 0, keepGoing);
		}

		/// <summary>
		/// Maps a value in -1..1 onto 0..Height: with Height 200, -1 gives 0, 0 gives 100 and 1
		/// gives 200. The checked cast throws on int overflow.
		/// </summary>
		private int RoundHeigt(float num)
		{
			return checked((int)Math.Round((double)((float)num * 0.5f * (float)this._OSG.Size.Height + (float)this._OSG.Size.Height / 2f)));
		}
        
		public void Dispose()
		{
		}
	}
}
