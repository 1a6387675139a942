/*
 * A waveform view built on a TimelinePanel. The content panel shows the rendered waveform, and the
 * seek panel shows beat markers. Zoom is fixed at 80 samples per pixel, which sets both the
 * timeline scale and the scrollable width. Scrolling tells the renderer which pixel range is
 * visible and repaints. Seek requests are forwarded straight from the inner timeline panel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalraLix;
using PyroSoundLib;

namespace ZalraLix.UI
{
	public class WaveformDisplay : UserControl
	{
        public event TimelinePanel.SeekDelegate Seek
		{
			add
			{
				this.timelinePanel1.Seek += value;
			}
			remove
			{
				this.timelinePanel1.Seek -= value;
			}
		}

        private WaveformPainter _renderer;
		/// <summary>
		/// Beat events drawn by seekPanel_Paint; null means no markers.
		/// </summary>
		private IList<CueEvent> _beats;
		private IContainer components;
		private TimelinePanel timelinePanel1;
        /// <summary>
        /// Samples per pixel: at 44100 Hz the scale is 44100 / 80 = 551.25 pixels per second.
        /// </summary>
        private float _zoomFactor = 80;

		public WaveformDisplay()
		{
			this.InitializeComponent();
			this.timelinePanel1.ShowMarkerInContentPanel = false;
			this.timelinePanel1.seekPanel.Paint += new PaintEventHandler(this.seekPanel_Paint);
			this.timelinePanel1.ContentPanel.Paint += delegate(object sender, PaintEventArgs e)
			{
				// _renderer is assigned only in SetWaveData, so painting the content relies on
				// that call having been made first.
				this._renderer.DrawFromScroll(e);
			};
			this.timelinePanel1.AutoScrollPositionChanged += delegate
			{
				this.timelinePanel1.seekPanel.Update();
				// AutoScrollPosition.X is zero or negative, so its negation is the left pixel.
				// Scrolled 300 px in a 374 px wide panel, the visible range is 300 to 674.
				this._renderer.FirstAndLastPixelOfVisibleRegion(-this.timelinePanel1.ContentPanel.AutoScrollPosition.X, -this.timelinePanel1.ContentPanel.AutoScrollPosition.X + this.timelinePanel1.Width);
				this.MyContentPanel.Invalidate();
			};
		}
		public float PlaybackPosition
		{
			get
			{
				return this.timelinePanel1.PlaybackPosition;
			}
		}
        
		private Panel MyContentPanel
		{
		  get { return timelinePanel1.ContentPanel; }
		}
		public void SetRelativePosition(float delta)
		{
			this.SetPlaybackPosition(this.timelinePanel1.PlaybackPosition + delta);
		}
		public void SetPlaybackPosition(float position)
		{
			this.timelinePanel1.SetPlaybackPosition(position, true);
		}
		public void SetWaveData(WaveData waveData)
		{
            // 10 s at 44100 Hz is 441000 samples, which gives floor(441000 / 80) = 5512 px of
            // scrollable width below.
            timelinePanel1.SetScale(((AbstractWaveDataReduction)waveData).sampleRate / _zoomFactor);
            timelinePanel1.HorizontalScroll.Enabled = true;

            Size newSize = new Size(checked((int)Math.Floor(((AbstractWaveDataReduction)waveData).NrSamples / _zoomFactor)), 0);
            // Assigns AutoScrollMinSize only when the size differs from the current one.
            if (!newSize.Equals(MyContentPanel.AutoScrollMinSize))
            {
                MyContentPanel.AutoScrollMinSize = newSize;
            }
            // The renderer is sized to the union of the waveform width and the visible panel, so a
            // short waveform still fills the panel.
            _renderer = WaveformPainter.Create(waveData, _zoomFactor, ZalraLix.ExtensionMethodsShared.Union(newSize, MyContentPanel.Size), MyContentPanel);
		}
		internal void SetBeatMarkers(IList<CueEvent> beats)
		{
			_beats = beats;
			this.timelinePanel1.seekPanel.Invalidate();
		}
		private void seekPanel_Paint(object sender, PaintEventArgs e)
		{
			if (_beats != null)
			{
				foreach (CueEvent current in _beats)
				{
					this.timelinePanel1.DrawBeatMarkerInSeekPanel(current.StartTime, e.Graphics);
				}
			}
		}
        
		protected virtual void MyDispose(bool disposing)
		{
            Utility.DisposeAndNull(ref _renderer);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
			// Releases the renderer after the base disposal and nulls the field.
			MyDispose(disposing);
		}

		private void InitializeComponent()
		{
			this.timelinePanel1 = new TimelinePanel();
			this.SuspendLayout();
			this.timelinePanel1.Dock = DockStyle.Fill;
			this.timelinePanel1.Location = new Point(0, 0);
			this.timelinePanel1.Name = ResourceStrings.DecodeString(-412233714);
			this.timelinePanel1.PlaybackMarkerColor = Color.Red;
			this.timelinePanel1.Size = new Size(374, 250);
			this.timelinePanel1.TabIndex = 0;
			this.BackColor = SystemColors.Control;
			this.Controls.Add(this.timelinePanel1);
			this.Name = ResourceStrings.DecodeString(-412233701);
			this.Size = new Size(374, 250);
			this.ResumeLayout(false);
		}
	}
}
