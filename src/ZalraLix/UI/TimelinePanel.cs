using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZalraLix;

namespace ZalraLix.UI
{
    /// <summary>
    /// A scrolling time axis: a ruler on top (seekPanel) and a content panel below that holds
    /// the cue panels. Time t lies PixelsPerSecond * t pixels from the left end of the content.
    /// Clicking or dragging in the ruler asks for a seek; the playback position is shown as a
    /// marker line.
    /// </summary>
    public class TimelinePanel : UserControl
    {
        public delegate void SeekDelegate(object sender, SeekEventArgs e);

        private const int RulerHeight = 20;

        public readonly Panel seekPanel;

        private readonly Panel contentPanel;

        private float pixelsPerSecond = 60f;

        private float playbackPosition;

        private bool showMarkerInContentPanel = true;

        private Color playbackMarkerColor = Color.Red;

        private Choreography choreography;

        public event SeekDelegate Seek;

        public event EventHandler AutoScrollPositionChanged;

        public TimelinePanel()
        {
            seekPanel = new Panel();
            seekPanel.Dock = DockStyle.Top;
            seekPanel.Height = RulerHeight;
            seekPanel.BackColor = SystemColors.ControlLight;
            seekPanel.Paint += OnSeekPanelPaint;
            seekPanel.MouseDown += OnSeekPanelMouse;
            seekPanel.MouseMove += OnSeekPanelMouse;

            contentPanel = new Panel();
            contentPanel.Dock = DockStyle.Fill;
            contentPanel.AutoScroll = true;
            contentPanel.Paint += OnContentPanelPaint;
            contentPanel.Scroll += delegate { OnAutoScrollPositionChanged(); };
            contentPanel.MouseWheel += delegate { OnAutoScrollPositionChanged(); };

            Controls.Add(contentPanel);
            Controls.Add(seekPanel);
        }

        public Panel ContentPanel
        {
            get { return contentPanel; }
        }

        /// <summary>
        /// The show whose length sets the scroll width; null for a panel that sizes its content
        /// itself.
        /// </summary>
        public Choreography Choreography
        {
            get { return choreography; }
            set
            {
                choreography = value;
                UpdateScrollExtent();
            }
        }

        public bool ShowMarkerInContentPanel
        {
            get { return showMarkerInContentPanel; }
            set
            {
                showMarkerInContentPanel = value;
                contentPanel.Invalidate();
            }
        }

        public Color PlaybackMarkerColor
        {
            get { return playbackMarkerColor; }
            set
            {
                playbackMarkerColor = value;
                Invalidate(true);
            }
        }

        public float PixelsPerSecond
        {
            get { return pixelsPerSecond; }
            set { SetScale(value); }
        }

        public float PlaybackPosition
        {
            get { return playbackPosition; }
        }

        /// <summary>
        /// The visible part of the content, in content coordinates (scrolling included).
        /// </summary>
        public Rectangle VisibleRectangle
        {
            get
            {
                return new Rectangle(-contentPanel.AutoScrollPosition.X, -contentPanel.AutoScrollPosition.Y,
                    contentPanel.ClientSize.Width, contentPanel.ClientSize.Height);
            }
        }

        /// <summary>
        /// Sets the zoom; all cue panels are laid out again. Values of zero or below are ignored.
        /// </summary>
        public void SetScale(float newPixelsPerSecond)
        {
            if (newPixelsPerSecond <= 0f || float.IsNaN(newPixelsPerSecond))
            {
                return;
            }
            pixelsPerSecond = newPixelsPerSecond;
            contentPanel.SuspendLayout();
            foreach (PageCaching_Placeholder panel in GetCuePanels())
            {
                panel.RefreshLayout();
            }
            foreach (CueVC view in contentPanel.Controls.OfType<CueVC>())
            {
                view.RefreshLayout();
            }
            contentPanel.ResumeLayout();
            UpdateScrollExtent();
            Invalidate(true);
        }

        /// <summary>
        /// Content x (scrolling included) to time, e.g. 120 px at 60 px/s gives 2 s.
        /// </summary>
        public float AbsoluteLocationToTime(int x)
        {
            return x / pixelsPerSecond;
        }

        /// <summary>
        /// Client x of the content panel to time.
        /// </summary>
        public float PixelToTime(int x)
        {
            return AbsoluteLocationToTime(x - contentPanel.AutoScrollPosition.X);
        }

        /// <summary>
        /// Time to the client x in the content panel where it is currently shown.
        /// </summary>
        public int TimeToScreenLocation(float time)
        {
            return TimeToLocalX(time) + contentPanel.AutoScrollPosition.X;
        }

        /// <summary>
        /// A duration to its width in pixels, e.g. for positions inside a cue.
        /// </summary>
        public int TimeToLocalX(float time)
        {
            return checked((int)Math.Round(time * pixelsPerSecond));
        }

        public int YPositionToScreenLocation(int y)
        {
            return y + contentPanel.AutoScrollPosition.Y;
        }

        public int ToContentY(int y)
        {
            return y - contentPanel.AutoScrollPosition.Y;
        }

        public void ScrollToTime(float time)
        {
            int x = Math.Max(0, TimeToLocalX(time));
            contentPanel.AutoScrollPosition = new Point(x, -contentPanel.AutoScrollPosition.Y);
            OnAutoScrollPositionChanged();
        }

        /// <summary>
        /// Moves the marker. With follow set, the view scrolls so that the marker stays visible.
        /// </summary>
        public void SetPlaybackPosition(float position, bool follow)
        {
            playbackPosition = position;
            if (follow)
            {
                int x = TimeToLocalX(position);
                Rectangle visible = VisibleRectangle;
                if (x < visible.Left || x > visible.Right)
                {
                    ScrollToTime(AbsoluteLocationToTime(x - visible.Width / 10));
                }
            }
            seekPanel.Invalidate();
            if (showMarkerInContentPanel)
            {
                contentPanel.Invalidate();
            }
        }

        internal void AddCue(Control panel)
        {
            contentPanel.Controls.Add(panel);
            UpdateScrollExtent();
        }

        public void RemoveCue(Cue cue)
        {
            foreach (Control panel in GetCuePanels().Where(p => p.GetCue() == cue).Cast<Control>()
                .Concat(contentPanel.Controls.OfType<CueVC>().Where(v => v.Cue == cue)).ToList())
            {
                contentPanel.Controls.Remove(panel);
                panel.Dispose();
            }
            UpdateScrollExtent();
        }

        public void ClearCues()
        {
            foreach (Control panel in GetCuePanels().Cast<Control>().Concat(contentPanel.Controls.OfType<CueVC>()).ToList())
            {
                contentPanel.Controls.Remove(panel);
                panel.Dispose();
            }
        }

        /// <summary>
        /// Makes the content as wide as the show plus a margin, so cues can be dragged past its
        /// end.
        /// </summary>
        public void UpdateScrollExtent()
        {
            if (choreography == null)
            {
                return;
            }
            int width = TimeToLocalX(Math.Max(choreography.Duration, 0f)) + contentPanel.ClientSize.Width / 2;
            contentPanel.AutoScrollMinSize = new Size(width, 0);
        }

        /// <summary>
        /// Draws a beat mark into the ruler; used by the ruler's Paint handlers.
        /// </summary>
        public void DrawBeatMarkerInSeekPanel(float time, System.Drawing.Graphics g)
        {
            int x = TimeToScreenLocation(time);
            using (Pen pen = new Pen(Color.DarkOrange, 1f))
            {
                g.DrawLine(pen, x, RulerHeight / 2, x, RulerHeight);
            }
        }

        private IEnumerable<PageCaching_Placeholder> GetCuePanels()
        {
            return contentPanel.Controls.OfType<PageCaching_Placeholder>();
        }

        private void OnAutoScrollPositionChanged()
        {
            seekPanel.Invalidate();
            if (AutoScrollPositionChanged != null)
            {
                AutoScrollPositionChanged(this, EventArgs.Empty);
            }
        }

        private void OnSeekPanelMouse(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            float time = Math.Max(0f, PixelToTime(e.X));
            if (Seek != null)
            {
                Seek(this, new SeekEventArgs { Time = time });
            }
        }

        /// <summary>
        /// Ticks at a step of at least 50 pixels, labelled in seconds, and the playback marker.
        /// </summary>
        private void OnSeekPanelPaint(object sender, PaintEventArgs e)
        {
            float[] steps = { 0.01f, 0.05f, 0.1f, 0.5f, 1f, 2f, 5f, 10f, 30f, 60f, 120f, 300f, 600f };
            float step = steps.FirstOrDefault(s => s * pixelsPerSecond >= 50f);
            if (step == 0f)
            {
                step = steps[steps.Length - 1];
            }
            Rectangle visible = VisibleRectangle;
            float first = (float)Math.Floor(AbsoluteLocationToTime(visible.Left) / step) * step;
            float last = AbsoluteLocationToTime(visible.Right);
            using (Font font = new Font(Font.FontFamily, 7f))
            {
                for (float t = first; t <= last; t += step)
                {
                    int x = TimeToScreenLocation(t);
                    e.Graphics.DrawLine(SystemPens.ControlDark, x, RulerHeight - 6, x, RulerHeight);
                    e.Graphics.DrawString(t.ToString(step < 1f ? "0.##" : "0"), font, SystemBrushes.ControlText, x + 1, 0);
                }
            }
            DrawMarker(e.Graphics, RulerHeight);
        }

        private void OnContentPanelPaint(object sender, PaintEventArgs e)
        {
            if (showMarkerInContentPanel)
            {
                DrawMarker(e.Graphics, contentPanel.ClientSize.Height);
            }
        }

        private void DrawMarker(System.Drawing.Graphics g, int height)
        {
            int x = TimeToScreenLocation(playbackPosition);
            using (Pen pen = new Pen(playbackMarkerColor, 1f))
            {
                g.DrawLine(pen, x, 0, x, height);
            }
        }
    }
}
