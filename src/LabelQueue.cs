using System;
using System.Collections.Generic;
using System.Drawing;
using SlimDX;

/// <summary>
/// Collects text labels that belong to a path between two points (e.g. a front) and places
/// them so they do not cover each other. Subclasses decide the places in ComputePositions.
/// </summary>
internal abstract class LabelQueue
{
    /// <summary>
    /// One label. Its place is given as progress along its path, 0 at the start and 1 at the
    /// end; the label is centred there, below the marker drawn at that point.
    /// </summary>
    internal struct LabelRequest
    {
        public string Text;
        public readonly Vector2 Start;
        public readonly Vector2 End;
        public readonly Vector2 Size;
        public readonly Vector2 MarkerSize;
        public readonly Color ColorRef;
        public readonly object Tag;
        private float progress;

        public LabelRequest(string text, Vector2 start, Vector2 end, System.Drawing.Size textSize, Vector2 markerSize, Color color, object tag)
        {
            Text = text;
            Start = start;
            End = end;
            Size = new Vector2(textSize.Width, textSize.Height);
            MarkerSize = markerSize;
            ColorRef = color;
            Tag = tag;
            progress = 0.5f;
        }

        /// <summary>
        /// The font to draw with, when the label carries one as its tag.
        /// </summary>
        public System.Drawing.Font Font
        {
            get { return Tag as System.Drawing.Font; }
        }

        /// <summary>
        /// Top left corner of the label.
        /// </summary>
        public Vector2 Position
        {
            get
            {
                float x = Start.X + (End.X - Start.X) * progress;
                float y = Start.Y + (End.Y - Start.Y) * progress;
                return new Vector2(x - Size.X * 0.5f, y + MarkerSize.Y * 0.5f);
            }
        }

        public void SetProgress(float value)
        {
            progress = value;
        }

        /// <summary>
        /// The share of the path that the label's width takes, so neighbouring candidate places
        /// do not overlap: a label 20 wide on a path 80 long gives 0.25. A path no longer than
        /// the label gives 1 (only the middle); the step is never below 0.05.
        /// </summary>
        public float GetStep()
        {
            float dx = End.X - Start.X;
            float dy = End.Y - Start.Y;
            float length = (float)Math.Sqrt(dx * dx + dy * dy);
            if (length <= Size.X)
            {
                return 1f;
            }
            return Math.Max(0.05f, Size.X / length);
        }
    }

    protected List<LabelRequest> labels = new List<LabelRequest>();

    protected LabelQueue()
    {
    }

    public void Enqueue(LabelRequest label)
    {
        labels.Add(label);
    }

    public void Add(LabelRequest label)
    {
        labels.Add(label);
    }

    /// <summary>
    /// Puts the text into the labels queued for the tag, e.g. the blank label a dragged handle
    /// queues for itself.
    /// </summary>
    public void SetText(object tag, string text)
    {
        for (int i = 0; i < labels.Count; i++)
        {
            if (ReferenceEquals(labels[i].Tag, tag))
            {
                LabelRequest label = labels[i];
                label.Text = text;
                labels[i] = label;
            }
        }
    }

    public abstract List<LabelRequest> ComputePositions();

    public static bool Overlaps(LabelRequest a, LabelRequest b)
    {
        RectangleF ra = new RectangleF(a.Position.X, a.Position.Y, a.Size.X, a.Size.Y);
        RectangleF rb = new RectangleF(b.Position.X, b.Position.Y, b.Size.X, b.Size.Y);
        return ra.IntersectsWith(rb);
    }
}
