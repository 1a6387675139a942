/*
 * Draws 3D helper geometry. FireworkLabel renders dimension arrows with a text caption. Render
 * stores the renderer, then passes this label to the effect's DrawLabels. DrawValueLabel and
 * DrawOffsetLabel build arrow endpoints and call HorizArrow, which draws the text at the projected
 * midpoint and a billboard scaled to the arrow's length. TintedGeometry sets a shader color
 * parameter around each draw and resets it afterwards.
 */
using System;
using SlimDX;
using System.Diagnostics.Contracts;
using SlimDX.Direct3D9;
using SlimEngine;
using SlimEngine.Renderables;
using System.Drawing;
using ZalraLix;
using ZalraLix.Effects;

sealed class FireworkLabel : LabelBase {
    FireworkEffect li;
    readonly RenderableText text;
    readonly Billboard dimension1;

    Renderer rend;

    Color TitleColor = ZalraLix.ExtensionMethodsShared.SetAlpha(Color.LightGray, 128);
    Color DimColor = ZalraLix.ExtensionMethodsShared.SetAlpha(Color.LightGray, 128);

    public FireworkLabel(RenderContext x) {
        text = x.ResourcePool.CreateText("Arial", 24);

        var fx = new AlphaBlendState(true, Blend.SourceAlpha, Blend.InverseSourceAlpha);
        dimension1 = x.GeometryFactory.CreateBillboard(x.SceneSettings.GetArrowTexture(), 1, fx);
        dimension1.Alignment = BillboardAlignment.OnlyRevolveAroundX;
    }

    public void SetEffect(FireworkEffect a) {
        li = a;
    }

    /// <summary>
    /// rend must be set before any label call, because HorizArrow reads its device, view and
    /// projection.
    /// </summary>
    public void Render(Renderer r) {
        rend = r;
        if (li != null) li.DrawLabels(this);
    }

    void HorizArrow(Vector3 a, Vector3 b, string title, Color c) {
        try {
            Vector3 ctr = a + (b - a) * .5f;
            Vector2 vec = new Vector2(1, 0);
            float distance;

            Vector3 onscreen = Gui3DUtility.GetScreenCoordinatesForWorldPosition(ctr,
                Matrix.Identity, rend.Device.Viewport, rend.View * rend.Projection);

            text.Begin();
            // The checked casts throw OverflowException when the projected midpoint does not fit
            // an int, which the catch below turns into drawing nothing.
            text.Render(title, checked((int)onscreen.X), checked((int)onscreen.Y), c.ToArgb());
            text.End();

            distance = (b - a).Length();

            Vector3 arrowVec = b - a;
            arrowVec.Normalize();
            // The billboard is centred at the midpoint, scaled uniformly by the arrow length and
            // turned about Z by the signed angle from +X to the arrow's XY direction.
            float theta = SlimEngine.MyMath.SignedAngleBetween(vec, new Vector2(arrowVec.X, arrowVec.Y));

            dimension1.BPosition = ctr;
            Matrix m = Matrix.Scaling(distance, distance, distance);
            dimension1.Scaling = m; //just scaling
            dimension1.Rotation = Matrix.RotationZ(theta);
            dimension1.BaseColor = c;

            dimension1.Render(rend);
        }
        catch (System.OverflowException) {
            //off-screen, so just don't display anything
        }
    }

    private static String formatHutchFiddle(float Height) {
        string r;
        // Below 10 one decimal is shown, otherwise none, e.g. 3.4 gives "3.4m" and 12.6 gives
        // "13m"; the decimal separator follows the current culture.
        if (Height < 10f) r = Height.ToString("F1");
        else r = Height.ToString("F0");
        return r + "m";
    }

    public void DrawValueLabel(float Height) {
        float th = Height * .15f;
        // The arrow runs up the Y axis from 0 to Height, offset in X by 15% of the height; e.g. a
        // height of 20 puts it at x = 3.
        Vector3 el = new Vector3(th, 0, 0), pos = new Vector3(th, Height, 0);
        HorizArrow(el, pos, formatHutchFiddle(Height), TitleColor);
    }

    internal void DrawOffsetLabel(Vector3 pos, float distance) {
        // Y is raised by 10%, and the arrow spans X symmetrically about 0, e.g. distance 8 gives
        // −4 to 4.
        pos.Y *= 1.1f;
        Vector3 pos1 = pos, pos2 = pos;
        pos1.X = -distance * .5f;
        pos2.X = distance * .5f;
        HorizArrow(pos1, pos2, formatHutchFiddle(distance), DimColor);
    }
}

sealed class TintedGeometry : SlimEngine.SceneObject {
    ShaderParameter<Color4> colorParameter;
    public bool isDisposed;
    Color4 color;

    internal TintedGeometry(Geometry<PositionTextured> geometry,
        ComplexMaterial material, EffectShader shader)
        : base(geometry, material) {
        Effect = shader;
        colorParameter = shader.GetParameter<Color4>("Color");
    }

    internal void Place(Vector3 pos, Color4 col, float scale) {
        color = col;
        // The scale matrix comes first in the product, so scaling happens before the move to pos.
        SetTransformation(Matrix.Scaling(scale, scale, scale) * Matrix.Translation(pos));
    }

    public override void Render(SlimEngine.Renderer r) {
        colorParameter.Set(color);
        base.Render(r);
        // Resets the parameter after drawing so it does not keep this object's color.
        colorParameter.Set(new Color4(1, 1, 0, 0));
    }

    public override void Dispose() {
        ((SlimEngine.Resource)colorParameter).Dispose();
        colorParameter = null;
        isDisposed = true;
        base.Dispose();
    }
}
