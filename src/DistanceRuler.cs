/*
 * Draws a ground ruler along the x axis with labelled ticks, plus dashed guide lines and a text
 * label for a selected target. DrawDimension is the entry point: it draws the ruler through
 * DrawTicks, then, given a target, dashed lines from the target's center down to the ground and
 * across to the axis. Tick spacing adapts to how far the camera is from the origin, so labels stay
 * roughly evenly spaced on screen. Dispose releases only the line resource, not the renderer or
 * line renderer passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SlimDX;
using System.Drawing;

internal sealed class DistanceRuler : IDisposable
{
    private readonly SlimEngine.Resources.LineResource lineResource;
    private readonly SlimEngine.Renderer renderer;
    private SlimEngine.LineRenderer lineRenderer;
    private Vector3[] baseLine = new Vector3[]
	{
		new Vector3(-400, 0, 0),
		new Vector3(+400, 0, 0),
	};

    /// <summary>
    /// Desired on-screen gap between ticks, in viewport pixels, compared against scale times each
    /// candidate step.
    /// </summary>
    private float targetTickSpacing = 270;

    private struct LineStyle
    {
        public float width;
        public SlimDX.Color4 color;

        public LineStyle(float width, Color4 color)
        {
            this.width = width;
            this.color = color;
        }

        public static DistanceRuler.LineStyle Default = new DistanceRuler.LineStyle(1.5f, new SlimDX.Color4(global::System.Drawing.Color.Gray));
    }

    /// <summary>
    /// Candidate tick steps in world units, labelled as metres.
    /// </summary>
    private float[] tickSteps = new float[6]
	{
		10,
		20,
		50,
		100,
		200,
		400,
	};

    public DistanceRuler(SlimEngine.Resources.LineResource lineResource, SlimEngine.Renderer renderer, SlimEngine.LineRenderer lineRenderer)
    {
        this.lineResource = lineResource;
        this.renderer = renderer;
        this.lineRenderer = lineRenderer;
    }

    private void DrawTicks(Vector3[] line, BillboardHandle.LabelWriter labels)
    {
        DrawLine(line, false);

        float length = (line[1] - line[0]).Length();
        int tickCount;
        float tickHeight;

        // The camera's distance from the origin sets the zoom level used to choose a tick step.
        float distance = renderer.CurrentCamera.position.Length();
        // World height covered by the view at that distance, from the sine of half the vertical
        // field of view; scale then gives pixels per world unit.
        float visibleHeight = (float)Math.Sin(renderer.CurrentCamera.VerticalFov * 0.5f) * distance * 2f;
        float scale = renderer.Device.Viewport.Height / visibleHeight;

        // Picks the step whose on-screen gap is nearest the target; for example at scale 3 the
        // gaps are 30, 60, 150, 300, 600 and 1200 pixels, and 300 is nearest 270, so the step is
        // 100.
        var step = tickSteps.OrderBy<float, float>
            (r => Math.Abs(this.targetTickSpacing - (scale * r))
            ).First();


        // With the 800-unit base line and step 100 this gives 8 ticks; stepVector spreads them
        // evenly so the last tick lands exactly on the line's end, and checked makes an oversized
        // count throw OverflowException.
        tickCount = checked((int)Math.Ceiling(length / step));
        Vector3 stepVector = (line[1] - line[0]) / (float)tickCount;
        Vector3[] tick = new Vector3[2];

        float halfLength = length * 0.5f;

        // The loop runs tickCount + 1 times so both ends of the line get a tick.
        for (int index = 0; index <= tickCount; index++)
        {
            Vector3 position = line[0] + (stepVector * index);
            // Labels count from the line's midpoint: on the base line, index 0 reads -400 and
            // index 8 reads +400, matching the x positions.
            float value = (stepVector.Length() * index) - halfLength;
            tick[0] = position;
            tickHeight = 3;
            tick[1] = position + new Vector3(0, tickHeight, 0);

            DrawLine(tick, false);
            var label = FormatDistance(value);

            labels.Draw(label, position, position, System.Drawing.Color.LightGray, new Vector2(1, tickHeight * 1.7f), this);
        }

    }

    private static string FormatDistance(float value)
    {
        return value.ToString(SlimEngine.MyMath.DistanceFormat) + " m";
    }

    private void DrawLine(Vector3[] points, bool dashed)
    {
        // A dashed line is cut into pieces about 10 units long and only every other piece is kept;
        // a 35-unit line gives 4 pieces, drawn over 0 to 0.25 and 0.5 to 0.75 of its length.
        if (dashed)
        {
            checked
            {
                // Dashing handles only a single two-point segment.
                if (points.Length > 2)
                {
                    throw new NotImplementedException();
                }

                int index;

                var segments = new List<Vector3>();

                int dashCount;
                Vector3 direction = points[1] - points[0];
                float length = direction.Length();
                for (dashCount = (int)Math.Ceiling(length / 10f), index = 0; index < dashCount; index += 2)
                {
                    var start = (float)index / (float)dashCount;
                    var end = (float)(index + 1) / (float)dashCount;
                    segments.Add(points[0] + (direction * start));
                    segments.Add(points[0] + (direction * end));
                }

                points = segments.ToArray();
            }
        }

        lineRenderer.DrawLines(
            (
                from point in points
                select new SlimEngine.PositionVertex(point)).ToArray()
        );
    }

    public void DrawDimension(BillboardHandle.LabelWriter labels, BillboardHandle target)
    {
        DrawTicks(this.baseLine, labels);

        // With no target only the ruler is drawn.
        if (target != null)
        {
            var center = target.GetCenter();

            // Runs along the ground from below the target to the x axis, keeping the target's x.
            var groundLine = new[]
			{
				new Vector3(center.X, 0, center.Z),
				new Vector3(center.X, 0, 0),
			};
            DrawLine(groundLine, true);

            // The vertical guide and the height text appear only when the target is more than 1
            // unit above or below the ground.
            if (Math.Abs(center.Y) > 1)
            {
                var heightLine = new[]
				{
					new Vector3(center.X, 0, center.Z),
					new Vector3(center.X, center.Y, center.Z),
				};
                DrawLine(heightLine, true);
            }

            // For a center with X 50, Y 20 and Z 0.5 the text reads "x=50 m, h=20 m from launch
            // point projected to the ground", with numbers in the engine's distance format.
            var text = "x=" + center.X.ToString(SlimEngine.MyMath.DistanceFormat);
            if (Math.Abs(center.Z) > 1)
            {
                text += ", z=" + center.Z.ToString(SlimEngine.MyMath.DistanceFormat);
            }

            text += " m";

            if (Math.Abs(center.Y) > 1)
            {
                text = text + ", h=" + center.Y.ToString(SlimEngine.MyMath.DistanceFormat) + " m";
            }

            text += " from launch point projected to the ground";

            // The text goes to the label queue for the target rather than being drawn at once.
            var queue = labels.drawQueue;

            queue.SetText(target, text);
            return;
        }
    }

    public void Dispose()
    {
        this.lineResource.Dispose();
        return;
    }
}
