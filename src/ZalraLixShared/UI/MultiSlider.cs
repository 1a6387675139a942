/*
 * Draws a row of vertical handles over the range Minimum to Maximum and lets the user drag them
 * with the mouse. Values holds one position per handle, in ascending order. A mouse-down picks the
 * handle nearest the pointer, with a tolerance of about 6 pixels. Each mouse move then sets that
 * handle's value, kept between its neighbours, calls OnValueChanged and repaints. A mouse-up ends
 * the drag. When no handle is dragged, moving the mouse only changes the cursor to show whether a
 * handle is within reach.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace ZalraLixShared.UI
{
    public class MultiSlider : Control
    {
        private float[] values = new float[2];
        public float[] Values { get { return values; } }
        private float maximum;
        [System.ComponentModel.DefaultValue(1)]
        public float Maximum { get { return maximum; } set { maximum = value; } }
        private float minimum;
        [System.ComponentModel.DefaultValue(0)]
        public float Minimum { get { return minimum; } set { minimum = value; } }
        protected Control PaintArea { get { return this; } }

        Pen sliderPen = new Pen(Color.Black);
        Brush sliderGizmoBrush = new SolidBrush(Color.Black);
        Pen selectedSliderPen = new Pen(Color.Blue);
        Brush selectedSliderGizmoBrush = new SolidBrush(Color.Blue);

        [System.ComponentModel.DefaultValue(2)]
        public int NrSliders { get { return values.Length; } set { Array.Resize(ref values, value); } }
        /// <summary>
        /// -1 means no handle is being dragged. OnPaint draws the dragged handle in blue.
        /// </summary>
        protected int draggedIndex = -1;

        public MultiSlider()
        {
            // Both handles start at the same value, so the order stays ascending.
            values[0] = 0.5f;
            values[1] = values[0];
            Minimum = 0.0f;
            Maximum = 1.0f;
            this.Height = 30;
            // Double buffering with all painting done in OnPaint. Changes are shown by calling
            // Invalidate.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.Update();
        }

        protected virtual void OnValueChanged()
        {
            //for overriding
        }

        protected virtual void DrawBackground(PaintEventArgs e)
        {
            e.Graphics.Clear(SystemColors.ControlLight);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            ControlPaint.DrawBorder3D(e.Graphics, PaintArea.ClientRectangle, Border3DStyle.Bump, Border3DSide.All);
            this.DrawBackground(e);

            for(int n = 0; n < values.Length; n++)
            {
                float value = values[n];

                var xPos = valueToPixels(value);
                // Each triangle's half-width is a quarter of the height, and its tip reaches 38%
                // of the height.
                var arrowWidth = PaintArea.Height * 0.25f;

                var pen = n == draggedIndex ? selectedSliderPen : sliderPen;
                var brush = n == draggedIndex ? selectedSliderGizmoBrush : sliderGizmoBrush;
                e.Graphics.DrawLine(pen, xPos, 0, xPos, PaintArea.Height);
                e.Graphics.FillPolygon(brush, new PointF[]{ new PointF (xPos - arrowWidth, 0),
                                                        new PointF (xPos + arrowWidth, 0),
                                                        new PointF(xPos, PaintArea.Height * 0.38f)});
            }

            base.OnPaint(e);
        }

        protected float valueToPixels(float x)
        {
            // Maps a value to an x position. With Minimum 0, Maximum 1 and a width of 200, the
            // value 0.5 gives 100. Maximum must differ from Minimum.
            return (x - Minimum) / (Maximum - Minimum) * PaintArea.Width;
        }

        protected float pixelsToValue(float pixels)
        {
            // The reverse of valueToPixels: 100 pixels at width 200 gives 0.5.
            return (pixels / PaintArea.Width) * (Maximum - Minimum) + Minimum;
        }

        protected float getPixelWidth(float valueWidth)
        {
            return valueWidth / (Maximum - Minimum) * PaintArea.Width;
        }

        protected float getValueWiudth(float pixelWidth)
        {
            // Converts a pixel distance into a value distance, without the Minimum offset. 6
            // pixels at width 200 over a range of 1 gives 0.03.
            return pixelWidth * (Maximum - Minimum) / PaintArea.Width;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            Invalidate();
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Returns the index of the handle closest to xPos within the tolerance, or -1 if no handle
        /// is close enough.
        /// </summary>
        private int GetNearestValueIndexToSlider(int xPos)
        {
            float mouseXValue = pixelsToValue(xPos);
            float maxDelta = getValueWiudth(6.0f); // if we didn't hit the line (and is therefore not rendered fat) with the mouse, we still take it when it's really close.
            var range = Enumerable.Range(0, values.Length);
            var filtered = range.Where(index => Math.Abs(values[index] - mouseXValue) < maxDelta);
            if (!filtered.Any())
                return -1;

            int minIndex = System.Linq.Bridge.Enumerable.MinElement(filtered, index => Math.Abs(values[index] - mouseXValue));
            var indicesWithSameValue = range.Where(i => values[i] == values[minIndex]); // there could be several minimal indices because the values could be the same when on start all values are the same (mouseXValue == Values[all])
            // Stacked handles share one value. A pointer left of that value takes the lowest index
            // and a pointer right of it takes the highest, so the pair can be split in the
            // direction the mouse is on.
            if (indicesWithSameValue.Count() > 1)
            {
                if (mouseXValue < values[minIndex])
                    return indicesWithSameValue.Min(); // take the left one, since we can't move the right one anymore.
                else
                    return indicesWithSameValue.Max();
            }
            else
                return minIndex;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (draggedIndex == -1)
            {
                int nearest = GetNearestValueIndexToSlider(e.X);
                if (nearest == -1)
                    this.Cursor = Cursors.Default;
                else
                    this.Cursor = Cursors.SizeWE;
            }
            else
            {
                float newValue = pixelsToValue(e.X);

                float leftBound = Minimum; //limit maximal dragging range; when there are no neighbours, it's limited by min and max.
                float rightBound = Maximum; //limit maximal dragging range
                float delta = 1E-3f; //slider has always to go this minimal amount away from bounds to prevent them from clumping
                // A handle with a neighbour is bounded by that neighbour's value. The first and
                // last handles are bounded by Minimum and Maximum.
                if (draggedIndex > 0)
                    leftBound = values[draggedIndex - 1] ;
                if (draggedIndex < values.Length - 1)
                    rightBound = values[draggedIndex + 1];

                // A position beyond a bound is placed delta inside it. With neighbours 0.2 and
                // 0.6, a pointer at 0.7 gives 0.599.
                if (newValue < leftBound) newValue = leftBound + delta;
                if (newValue > rightBound) newValue = rightBound - delta;

                values[draggedIndex] = newValue;
                // Called on every mouse move while dragging, not only when the drag ends.
                this.OnValueChanged();

                Invalidate();
            }

            base.OnMouseMove(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A click that misses every handle sets -1, so the following moves drag nothing.
            draggedIndex = GetNearestValueIndexToSlider(e.X);
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            draggedIndex = -1;
            base.OnMouseUp(e);
        }
    }
}
