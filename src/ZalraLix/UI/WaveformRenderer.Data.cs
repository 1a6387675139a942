using System;
using System.Drawing;

namespace ZalraLix.UI
{
	public partial class WaveformRenderer
	{
		/// <summary>
		/// Draws the data at pixelsPerSecond from column firstPixel on: each column is filled with
		/// the background and gets a line from the lowest to the highest sample that falls in it.
		/// Columns beyond the surface are left out; once keepGoing returns false, drawing stops.
		/// </summary>
		private void DrawData(float pixelsPerSecond, int firstPixel, Func<bool> keepGoing)
		{
			if (this._data.NrSamples == 0 || this._OSG.Size.Width <= firstPixel || this._OSG.Size.Height <= 0)
			{
				return;
			}
			float[] min, max;
			this._data.GetMinMaxSamples(this._data.sampleRate / pixelsPerSecond, out min, out max, keepGoing);
			int columns = Math.Min(min.Length, this._OSG.Size.Width - firstPixel);
			using (System.Drawing.Graphics g = this._OSG.CreateGraphics())
			using (SolidBrush background = new SolidBrush(this.BackgroundColor))
			using (SolidBrush waveform = new SolidBrush(this.WaveformColor))
			{
				g.FillRectangle(background, firstPixel, 0, columns, this._OSG.Size.Height);
				for (int i = 0; i < columns; i++)
				{
					if (!keepGoing())
					{
						return;
					}
					int top = this.RoundHeigt(min[i]);
					g.FillRectangle(waveform, firstPixel + i, top, 1, Math.Max(1, this.RoundHeigt(max[i]) - top));
				}
			}
		}
	}
}
