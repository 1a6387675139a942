using System.Drawing;
using SlimDX;

namespace SlimEngine
{
    /// <summary>
    /// How a billboard turns towards the camera.
    /// </summary>
    public enum BillboardAlignment
    {
        /// <summary>Not at all: Scaling, then Rotation, then BPosition.</summary>
        None,
        /// <summary>Faces the camera's position from wherever it stands.</summary>
        Camera,
        /// <summary>Lies parallel to the camera's view plane.</summary>
        ViewPlane,
        /// <summary>Lies parallel to the screen, like ViewPlane.</summary>
        Screen,
        /// <summary>Turns only about its own Y axis (after Rotation) to face the camera.</summary>
        Axis,
        /// <summary>Turns only about its own X axis (after Rotation) to face the camera.</summary>
        OnlyRevolveAroundX,
    }

    /// <summary>
    /// A textured quad placed at BPosition and turned towards the camera as its Alignment says,
    /// drawn with a coloring pixel shader that multiplies the texture by BaseColor and
    /// BrightnessFactor.
    /// </summary>
    public class Billboard : SceneObject
    {
        readonly IRenderAndDisposable geometry;
        readonly EffectShader coloringShader;
        readonly ShaderParameter<Color4> colorParameter;

        public Vector3 BPosition;
        public Matrix Scaling = Matrix.Identity;
        public Matrix Rotation = Matrix.Identity;
        public BillboardAlignment Alignment = BillboardAlignment.None;
        public float BrightnessFactor = 1f;
        public Color BaseColor;

        /// <summary>
        /// Width and height of the quad in model space.
        /// </summary>
        public Vector2 dimensions;

        /// <summary>
        /// The quad's box in model space.
        /// </summary>
        public BoundingBox BoundingBox { get; private set; }

        public Billboard(IRenderAndDisposable geometry, ComplexMaterial material, Color initialColor,
            EffectShader coloringShader, ShaderParameter<Color4> colorParameter, BoundingBox boundingBox, Vector2 dimensions)
            : base(geometry, material)
        {
            this.geometry = geometry;
            this.coloringShader = coloringShader;
            this.colorParameter = colorParameter;
            Effect = coloringShader;
            BaseColor = initialColor;
            BoundingBox = boundingBox;
            this.dimensions = dimensions;
        }

        /// <summary>
        /// A billboard sharing geometry, material and shader, with a copy of this one's placement
        /// and colors.
        /// </summary>
        public Billboard Clone()
        {
            var b = new Billboard(geometry, Material, BaseColor, coloringShader, colorParameter, BoundingBox, dimensions);
            b.BPosition = BPosition;
            b.Scaling = Scaling;
            b.Rotation = Rotation;
            b.Alignment = Alignment;
            b.BrightnessFactor = BrightnessFactor;
            b.DepthBuffer = DepthBuffer;
            return b;
        }

        /// <summary>
        /// The same as BPosition.
        /// </summary>
        public new Vector3 Position
        {
            get { return BPosition; }
            set { BPosition = value; }
        }

        /// <summary>
        /// Sets BaseColor to an opaque color; components are clamped to 0..255.
        /// </summary>
        public void SetColor(int red, int green, int blue)
        {
            BaseColor = Color.FromArgb(255, Clamp255(red), Clamp255(green), Clamp255(blue));
        }

        static int Clamp255(int v)
        {
            return v < 0 ? 0 : (v > 255 ? 255 : v);
        }

        /// <summary>
        /// Sets BaseColor to an opaque gray; 0 is black and 1 white.
        /// </summary>
        public void SetGrayColor(float brightness)
        {
            int v = (int)(MyMath.Clamp(brightness, 0f, 1f) * 255f);
            BaseColor = Color.FromArgb(255, v, v, v);
        }

        /// <summary>
        /// The world transformation for the given camera.
        /// </summary>
        public void GetTransformation(out Matrix result, Camera camera)
        {
            GetTransformation(Alignment, Scaling, BPosition, Rotation, camera, 0f, out result);
        }

        public override void Render(Renderer renderer)
        {
            Matrix m;
            GetTransformation(out m, renderer.CurrentCamera);
            SetTransformation(m);

            Color4 color = new Color4(BaseColor);
            color.Red *= BrightnessFactor;
            color.Green *= BrightnessFactor;
            color.Blue *= BrightnessFactor;
            // The shader and its parameter are shared by all billboards of a factory, so the color
            // is set for every draw.
            if (colorParameter != null)
                colorParameter.Set(color);
            base.Render(renderer);
        }

        /// <summary>
        /// Scales, then rotates by rotation, then turns the quad to the camera as alignment says
        /// and moves it to position. roll turns a camera-facing quad about its facing axis, in
        /// radians.
        /// </summary>
        public static void GetTransformation(BillboardAlignment alignment, Matrix scaling, Vector3 position,
            Matrix rotation, Camera camera, float roll, out Matrix result)
        {
            Vector3 right, up, forward;
            Matrix facing;
            switch (alignment)
            {
                case BillboardAlignment.Camera:
                    forward = position - camera.Position;
                    FaceAlong(ref forward, out facing);
                    break;
                case BillboardAlignment.ViewPlane:
                case BillboardAlignment.Screen:
                    forward = camera.Direction;
                    FaceAlong(ref forward, out facing);
                    break;
                case BillboardAlignment.Axis:
                    result = MyMath.GetAxisAlignedBillboardTransformation(scaling, new Vector3(0f, 1f, 0f), position, camera.Position, rotation);
                    return;
                case BillboardAlignment.OnlyRevolveAroundX:
                    right = Vector3.TransformNormal(new Vector3(1f, 0f, 0f), rotation);
                    right.Normalize();
                    Vector3 toBillboard = position - camera.Position;
                    // The part of the view direction across the axis becomes the quad's normal.
                    forward = toBillboard - right * Vector3.Dot(toBillboard, right);
                    if (forward.LengthSquared() < 1e-12f)
                        forward = Vector3.Cross(right, new Vector3(0f, 1f, 0f));
                    forward.Normalize();
                    up = Vector3.Cross(forward, right);
                    MyMath.Rotation(ref right, ref up, ref forward, out facing);
                    result = scaling * facing * Matrix.Translation(position);
                    return;
                default:
                    result = scaling * rotation * Matrix.Translation(position);
                    return;
            }
            result = scaling * rotation * Matrix.RotationZ(roll) * facing * Matrix.Translation(position);
        }

        /// <summary>
        /// A rotation whose Z axis points along forward and whose Y axis is as close to world up as
        /// possible.
        /// </summary>
        static void FaceAlong(ref Vector3 forward, out Matrix facing)
        {
            if (forward.LengthSquared() < 1e-12f)
                forward = new Vector3(0f, 0f, 1f);
            forward.Normalize();
            Vector3 right = Vector3.Cross(new Vector3(0f, 1f, 0f), forward);
            if (right.LengthSquared() < 1e-12f)
                right = new Vector3(1f, 0f, 0f);
            right.Normalize();
            Vector3 up = Vector3.Cross(forward, right);
            MyMath.Rotation(ref right, ref up, ref forward, out facing);
        }
    }
}
