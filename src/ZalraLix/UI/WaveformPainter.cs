using System;
using System.Drawing;
using System.Windows.Forms;
using PyroSoundLib;

namespace ZalraLix.UI
{
	/// <summary>
	/// Paints wave data into a scrolling control: the control's paint handler calls DrawFromScroll,
	/// and a resize of the control has the waveform drawn again.
	/// </summary>
	internal abstract class WaveformPainter : IDisposable
	{
		protected readonly WaveData waveData;
		/// <summary>
		/// Samples per pixel.
		/// </summary>
		protected readonly float viewTime;
		/// <summary>
		/// Size of the whole waveform drawing, of which the control shows the scrolled-to part.
		/// </summary>
		protected readonly Size waveformSize;
		protected readonly Control displayControl;
		protected readonly Color backgroundColor;
		protected int firstVisiblePixel;
		protected int lastVisiblePixel;

		protected WaveformPainter(WaveData waveData, float viewTime, Size waveformSize, Control displayControl)
		{
			this.waveData = waveData;
			this.viewTime = viewTime;
			this.waveformSize = waveformSize;
			this.displayControl = displayControl;
			this.backgroundColor = displayControl.BackColor;
			this.lastVisiblePixel = displayControl.Width;
			this.displayControl.Resize += this.displayControl_Resize;
		}

		public static WaveformPainter Create(WaveData waveData, float viewTime, Size waveformSize, Control displayControl)
		{
			return new WaveformPanel(waveData, viewTime, waveformSize, displayControl);
		}

		/// <summary>
		/// Paints the part of the waveform that the control is scrolled to.
		/// </summary>
		public void DrawFromScroll(PaintEventArgs e)
		{
			this.OnPaintPanel(e);
		}

		/// <summary>
		/// Notes the waveform pixels the control shows after a scroll.
		/// </summary>
		public void FirstAndLastPixelOfVisibleRegion(int first, int last)
		{
			this.firstVisiblePixel = first;
			this.lastVisiblePixel = last;
		}

		protected void ConfigureRenderer(WaveformRenderer renderer)
		{
			renderer.BackgroundColor = this.backgroundColor;
		}

		protected abstract void InvalidateDisplay();

		protected abstract void MarkDirty();

		public abstract void OnPaintPanel(PaintEventArgs e);

		private void displayControl_Resize(object sender, EventArgs e)
		{
			this.MarkDirty();
			this.InvalidateDisplay();
		}

		public virtual void Dispose()
		{
			this.displayControl.Resize -= this.displayControl_Resize;
		}
	}
}
