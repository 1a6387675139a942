/*
 * Edits the four coefficients of a FadeInfo with a four-handle slider and paints the resulting
 * fade envelope behind the handles. SetFadeInfo stores the FadeInfo and copies its coefficients
 * into Values. Every handle change goes through OnValueChanged, which writes all four values back
 * into the stored fadeInfo. DrawBackground turns the values into pixel positions: grey outside the
 * first and last handle, a grey-to-yellow ramp between handles 0 and 1, solid yellow between 1 and
 * 2, and a yellow-to-grey ramp between 2 and 3.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ZalraLix.Effects;
using ZalraLix.UI;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using ZalraLixShared.UI;
using System.Drawing.Drawing2D;

internal sealed class FadeSlider : MultiSlider
{
    public FadeSlider()
    {
        NrSliders = 4;
        for (var c = 0; c < NrSliders; c++)
        {
            // The defaults are evenly spaced: c = 0..3 gives 0.1, 0.3, 0.5, 0.7.
            Values[c] = 0.1f + c * 0.2f;
        }
    }

    public sealed class FadeSliderEditor : Attribute, ForAnyObjectAttribute, GenericUIAttribute
    {
        public FadeSliderEditor()
        {
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        public Control CreateEditor(CreateControlParams details)
        {
            var uc = new FadeSlider();
            // Reads the edited property from the target object through reflection, so that
            // property must hold a FadeInfo or the cast throws.
            uc.SetFadeInfo((FadeInfo)details.prop.GetValue(details.obj, null));
            return uc;
        }
    }

    private static readonly Color ArrowColor = Color.Yellow;
    private static readonly SolidBrush arrowBrush = new SolidBrush(ArrowColor);

    private readonly static SolidBrush emptyBrush = new SolidBrush(Color.FromArgb(255, 230, 230, 230));

    private FadeInfo fadeInfo;

    protected override void OnValueChanged() {
        // All four values are copied on every change, even if only one handle moved, so fadeInfo
        // always mirrors the whole slider.
        fadeInfo.Coefficient1 = (float)Values[0];
        fadeInfo.Coefficient2 = (float)Values[1];
        fadeInfo.Coefficient3 = (float)Values[2];
        fadeInfo.Coefficient4 = (float)Values[3];

        base.OnValueChanged();
    }

    public void SetFadeInfo(FadeInfo fi)
    {
        this.fadeInfo = fi;
        Values[0] = fadeInfo.Coefficient1;
        Values[1] = fadeInfo.Coefficient2;
        Values[2] = fadeInfo.Coefficient3;
        Values[3] = fadeInfo.Coefficient4;

        Update();
    }

    protected override void DrawBackground(PaintEventArgs e)
    {
        using (var borderArrowBrush = new SolidBrush(ArrowColor))
        {
            var width = (float)PaintArea.Width;
            // Index 0..3 follows handle order; the drawing below treats the positions as
            // ascending.
            var scaledValues = Values.Select(val => valueToPixels((float)val)).ToArray();
            // Each segment is drawn only when its width is positive, so handles that coincide or
            // cross simply skip that band, and the gradient brushes never get an empty rectangle.
            if (scaledValues[0] > 0)
            {
                e.Graphics.FillRectangle(emptyBrush, new RectangleF(0, 0, scaledValues[0], PaintArea.Height));
            }
            if (width - scaledValues[3] > 0)
            {
                e.Graphics.FillRectangle(emptyBrush, new RectangleF(scaledValues[3], 0, width - scaledValues[3], PaintArea.Height));
            }
            if (scaledValues[1] - scaledValues[0] > 0)
            {
                var area = new RectangleF(scaledValues[0], 0, scaledValues[1] - scaledValues[0], PaintArea.Height);
                using (var br = new LinearGradientBrush(area, emptyBrush.Color, ArrowColor, 0.0f))
                {
                    e.Graphics.FillRectangle(br, area);
                }
            }
            if (scaledValues[3] - scaledValues[2] > 0)
            {
                var area = new RectangleF(scaledValues[2], 0, scaledValues[3] - scaledValues[2], PaintArea.Height);
                using (var br = new LinearGradientBrush(area, ArrowColor, emptyBrush.Color, 0.0f))
                {
                    e.Graphics.FillRectangle(br, area);
                }
            }
            if (scaledValues[2] - scaledValues[1] > 0)
            {
                e.Graphics.FillRectangle(arrowBrush, new RectangleF(scaledValues[1], 0, scaledValues[2] - scaledValues[1], PaintArea.Height));
            }
        }
    }
}
