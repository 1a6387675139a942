using System;
using System.Collections.Generic;
using SlimDX;
using SlimDX.Direct3D9;
using System.Drawing;

namespace SlimEngine
{
    /// <summary>
    /// This creates basic geometry like rectangles, cylinders, skyboxes and billboards.
    /// </summary>
    public class GeometryFactory
    {
        /// <summary>
        /// Compiles the coloring pixel shader once. Every billboard made by this factory shares
        /// this effect and its Color parameter.
        /// </summary>
        public GeometryFactory(ResourcePool pool)
        {
            Pool = pool;
            coloringPS = pool.CompileEffectFromMemory(effect1, "Coloring PS", null);
            colorParameter = coloringPS.GetParameter<Color4>("Color");
        }

        /// <summary>
        /// Creates an open cylinder's vertices with normalized texture coords, that goes from top to bottom and right to left always.
        /// </summary>
        /// <param name="height">height of the cylinder</param>
        /// <param name="radius">radius of the cylinder</param>
        /// <param name="nrEdges">number of edges, at least 3</param>
        /// <param name="transformation">applied to all vertices</param>
        /// <param name="normalizedTexcoords">texture coords in [0...1]</param>
        public Geometry<PositionTextured> CreateOpenCylinder(float height,
            float radius,
                int nrEdges,
                    Matrix transformation,
                        bool normalizedTexcoords)
        {
            if (nrEdges < 3)
            {
                throw new ArgumentException("cannot create a cylinder with nredges < 3");
            }

            PositionTextured[] vertices = CreateCylinderVertices(height, radius, nrEdges, transformation, normalizedTexcoords);

            // Triangle strip of (nrEdges + 1) * 2 vertices, one bottom and one top vertex per
            // column.
            return Pool.CreateGeometry<PositionTextured>(vertices, SlimDX.Direct3D9.Usage.None, PrimitiveType.TriangleStrip);
        }

        /// <summary> creates 2 vertices per edge</summary>
        public static PositionTextured[] CreateCylinderVertices(float height, float radius,
                int nrEdges, 
                    Matrix transformation,
                        bool normalizedTexcoords)
        {
            // Does not check nrEdges; only CreateOpenCylinder rejects values below 3. One extra
            // column closes the seam: the last pair repeats the first position at angle 2*PI but
            // with the final U, so the texture does not jump back to 0 across one face. nrEdges =
            // 4 gives 10 vertices at 0, PI/2, PI, 3*PI/2 and 2*PI.
            PositionTextured[] vertices = new PositionTextured[(nrEdges + 1) * 2];
            
            for (int i = 0; i <= nrEdges; ++ i)
            { 
                float angle = (((float)i) * (1.0f / (float)(nrEdges)) * MyMath.PI * 2f);

                float x = (float)System.Math.Sin(angle) * radius;
                float z = (float)System.Math.Cos(angle) * radius;
                
                // Normalized U runs from 0 to 1 around the cylinder. Otherwise U is angle / 2 and
                // ends at PI, and V ends at height instead of 1.
                float TexCoordU = (angle) / (2.0f * ((normalizedTexcoords) ? MyMath.PI : 1.0f));

                // Even indices lie on the bottom ring and odd ones on the top, so the strip
                // alternates between them and each edge becomes two triangles.
                vertices[i * 2].Position = new Vector3(x, 0.0f, z);
                vertices[i * 2].Tu = TexCoordU;
                vertices[i * 2].Tv = 0f;
                vertices[i * 2 + 1].Position = new Vector3(x, height, z);
                vertices[i * 2 + 1].Tu = TexCoordU;
                vertices[i * 2 + 1].Tv = (normalizedTexcoords) ? 1.0f : height;
            }

            GeometryHelper.TransformVertices<PositionTextured>(vertices, transformation);
            return vertices;
        }

        public Geometry<VertexType> CreateQuad<VertexType>(float size)
            where VertexType :  struct, IVertexType, IPositionVertex, ITexturedVertex
        {
            return CreateRectangle<VertexType>(size, size, 0.0f);
        }

        public Geometry<VertexType> CreateRectangle<VertexType>(float width, float height, float tileTexture)
            where VertexType :  struct, IVertexType, IPositionVertex, ITexturedVertex
        {
            return CreateRectangle<VertexType>(width, height, tileTexture, true, true);
        }

        /// <summary>
        /// positions default to middle 0.5f, 0.5f = left, top
        /// tiling factor overrides given uv settings
        /// </summary>
        public Geometry<VertexType> CreateRectangle<VertexType>(float width, float height,
            float tilingFactor, bool centerXAtzero, bool centerYAtZero)
            where VertexType :  struct, IVertexType, IPositionVertex, ITexturedVertex
        {
            var mesh = Pool.CreateGeometry<VertexType>(4, Usage.WriteOnly, PrimitiveType.TriangleStrip);
            var vb = CreateRectangleVertices<VertexType>(width, height, tilingFactor, centerXAtzero, centerYAtZero);

            mesh.SetData(vb, 0, 0);
            return mesh;
        }

        public Geometry<PositionDiffuseTextured> CreateColoredRectangle(float width, float height, Color color)
        {
            var vertices = CreateRectangleVertices<PositionDiffuseTextured>(width, height, 0f, true, true);

            for (int i = 0; i < vertices.Length; ++i)
            {
                vertices[i].Diffuse = new Color4(color);
            }

            var mesh = Pool.CreateGeometry<PositionDiffuseTextured>(4, Usage.WriteOnly, PrimitiveType.TriangleStrip);
            mesh.SetData(vertices, 0, 0);
            return mesh;
        }

        /// <summary>
        /// creates the vertices of a rectangle mesh with xy positions and uv texture coords,
        /// also handles uv tiling
        /// </summary>
        /// <param name="height">y range</param>
        /// <param name="width">x range</param>
        /// <param name="tilingFactor">in both dimensions, in case positive overrides uvs</param>
        public static VertexType[] CreateRectangleVertices<VertexType>(float width, float height,
            float tilingFactor, bool centerXATZero, bool centerYAtZero)
            where VertexType : struct, IVertexType, IPositionVertex, ITexturedVertex
        {
            float texU, texV;

            // A positive tilingFactor makes UVs run from 0 to tilingFactor, so the texture repeats
            // that many times under wrap addressing. Zero or a negative value gives a single 0..1
            // copy.
            if (tilingFactor > 0f)
            {
                texU = tilingFactor;
                texV = tilingFactor;
            }
            else
            {
                texU = texV = 1f;
            }

            var r = new VertexType[4];
            float xmax, ymax;
            // Without centering, the rectangle starts at 0 and extends to width or height. When
            // centered, width 4 gives x from -2 to 2.
            float xmin = 0f, ymin = 0f;

            if (centerXATZero)
            {
                xmax = width / 2f;
                xmin = width / 2f * -1;
            }
            else
            {
                xmax = width;
            }

           
            if (centerYAtZero)
            {
                ymax = height / 2f;
                ymin = -height / 2f;
            }
            else
            {
                ymax = height;
            }

            // A four-vertex triangle strip needs this zig-zag order (left bottom, left top, right
            // bottom, right top) to form two triangles. Tu and Tv that are left unset stay 0, so V
            // is texV at the bottom edge and 0 at the top, which puts the texture's first row at
            // the higher y.
            r[0].Position = new Vector3(xmin, ymin, 0.0f);
            r[0].Tv = texV;

            r[1].Position = new Vector3(xmin, ymax, 0.0f);

            r[2].Position = new Vector3(xmax, ymin, 0.0f);
            r[2].Tv = texV;
            r[2].Tu = texU;

            r[3].Position = new Vector3(xmax, ymax, 0.0f);
            r[3].Tu = texU;
            return r;
        }

        /// <summary>
        /// Needs PositionTextured because of ComplexMaterial. Only uv's and positions are being set.
        /// </summary>
        /// <param name="width">x range</param>
        /// <param name="textureSize">the height is derived from its aspect ratio</param>
        /// <param name="height">resulting y range</param>
        public Geometry<VertexType> CreateRectangle<VertexType>(float width, Size textureSize,
            out float height)
            where VertexType : struct, IVertexType, IPositionVertex, ITexturedVertex
        {
            // Height follows the texture's aspect ratio: a 256 x 128 texture with width 2 gives
            // height 1. This is float division, so a zero texture width gives an infinite or NaN
            // height rather than an exception.
            float ratio = (float)(textureSize.Height) / (textureSize.Width);
            height = (width * ratio);
            // A tiling factor of 1 gives the same 0..1 UVs as no tiling.
            return CreateRectangle<VertexType>(width, height, 1);
        }

        /// <summary>
        /// Sets the diffusecolor of a vertex according the given color.
        /// </summary>
        public static void SetDiffuseColor<VertexType>(IList<VertexType> vertices, Color4 diffuseColor)
           where VertexType : IDiffuseVertex
        {
            for (int i = 0; i < vertices.Count; i++)
            {
                // Copy, set and write back. When VertexType is a struct the indexer returns a
                // copy, so setting Diffuse on the element directly would be lost.
                var v = vertices[i];
                v.Diffuse = diffuseColor;
                vertices[i] = v;
            }
        }

        /// <summary>
        /// Only has normalized positions (1.0f x 1.0f, in xy directions). Call DrawWithCustomMatrix(Matrix.Identity).
        /// If you use that quad for drawing textures that presumptively have the same size as the render target, you 
        /// must substract 1.0f / widthOfRT.
        /// </summary>
        public ScreenQuad CreateScreenQuad(System.Drawing.Size rtSize)
        {
            return CreateScreenQuad(1f, 1f, rtSize);
        }

        public ScreenQuad CreateScreenQuad(float widthNormalized, float heightNormalized, Size renderTargetSize)
        {
            var txSize = renderTargetSize;
            // A 2 x 2 rectangle centered at the origin spans -1..1, the full clip-space range.
            var vertices = CreateRectangleVertices<PositionTextured>(2f, 2f, 0f, true, true);

            for (int i = 0; i < vertices.Length; ++i)
            {
                // Flipping V and negating Y puts the texture's first row at the top of the screen.
                vertices[i].Tv = Math.Abs(1f - vertices[i].Tv);
                // Clip space covers 2 units across the render target, so 1 / width is half a
                // pixel. The quad shifts half a pixel left and up so that pixel centers meet texel
                // centers under Direct3D 9 rasterization. For an 800 pixel wide target the shift
                // is 0.00125. Z is 1.
                vertices[i].Position = new Vector3(
                    widthNormalized * vertices[i].Position.X - (1f / (txSize.Width)),
                     heightNormalized * -vertices[i].Position.Y + ((1f / (txSize.Height))),
                        1f);
            }

            var mesh = Pool.CreateGeometry<PositionTextured>(vertices.Length, Usage.WriteOnly, PrimitiveType.TriangleStrip);
            mesh.SetData(vertices, 0, 0);

            return new ScreenQuad(mesh, renderTargetSize);
        }

        public Billboard CreateBillboard(DXTexture texture, IRenderAndDisposable geo, float width, float height, AlphaBlendState alpha,
            Color initialColor)
        {
            // Gives the flat quad a depth of 0.02 so its box is not empty along z.
            var bb = new BoundingBox(new Vector3(-width / 2f, -height / 2f, -0.01f),
                new Vector3(width * 0.5f, height * 0.5f, 0.01f));

            return new Billboard(geo, new ComplexMaterial(texture, alpha),
                            initialColor, coloringPS, colorParameter,
                             bb, new Vector2(width, height));
        }

        public Billboard CreateBillboard(string textureFilename, float width, AlphaBlendState alpha, Color initialColor)
        {
            float height;
            var texture = Pool.LoadTexture(textureFilename, true);
            // Height comes from the texture's aspect ratio, not from the caller.
            var mesh = this.CreateRectangle<PositionTextured>(width, texture.Size, out height);
            return CreateBillboard(texture, mesh, width, height, alpha, initialColor);
        }

        public Billboard CreateBillboard(DXTexture texture, float width, AlphaBlendState alpha)
        {
            float height;
            var mesh = this.CreateRectangle<PositionTextured>(width, texture.Size, out height);
            return CreateBillboard(texture, mesh, width, height, alpha, Color.White);
        }

        public PositionTextured[] CreateSkyboxVertices(float scaling, float yOffset, float lowerY = -0.5f)
        {
            // Five faces, each two triangles of three vertices: four walls and the top, with no
            // floor.
            PositionTextured[] vertices = new PositionTextured[6 * 5 * 1];

            // V at the lower edge scales with the wall height. lowerY -0.5 gives V 1 and lowerY 0
            // gives V 0.5, so a shortened wall shows only the upper part of the texture,
            // unstretched.
            float yCorrection = 1.0f - (lowerY + 0.5f);
            // UVs stay just inside 0..1 so filtering does not pull in texels from the opposite
            // edge, which would show as seams between faces.
            float texMin = 0.001f;
            float texMax = 0.999f;

            // Face 0
            vertices[0] = new PositionTextured(-0.5f, lowerY, 0.5f, texMin, yCorrection);
            vertices[1] = new PositionTextured(-0.5f, 0.5f, 0.5f, texMin, texMin);
            vertices[2] = new PositionTextured(0.5f, lowerY, 0.5f, texMax, yCorrection);

            vertices[3] = new PositionTextured(0.5f, lowerY, 0.5f, texMax, yCorrection);
            vertices[4] = new PositionTextured(-0.5f, 0.5f, 0.5f, texMin, texMin);
            vertices[5] = new PositionTextured(0.5f, 0.5f, 0.5f, texMax, texMin);

            // Face 1
            vertices[6] = new PositionTextured(-0.5f, lowerY, 0.5f, texMax, yCorrection);
            vertices[7] = new PositionTextured(-0.5f, 0.5f, 0.5f, texMax, texMin);
            vertices[8] = new PositionTextured(-0.5f, lowerY, -0.5f, texMin, yCorrection);

            vertices[9] = new PositionTextured(-0.5f, lowerY, -0.5f, texMin, yCorrection);
            vertices[10] = new PositionTextured(-0.5f, 0.5f, 0.5f, texMax, texMin);
            vertices[11] = new PositionTextured(-0.5f, 0.5f, -0.5f, texMin, texMin);

            // Face 2
            vertices[12] = new PositionTextured(0.5f, lowerY, 0.5f, texMin, yCorrection);
            vertices[13] = new PositionTextured(0.5f, 0.5f, 0.5f, texMin, texMin);
            vertices[14] = new PositionTextured(0.5f, lowerY, -0.5f, texMax, yCorrection);

            vertices[15] = new PositionTextured(0.5f, lowerY, -0.5f, texMax, yCorrection);
            vertices[16] = new PositionTextured(0.5f, 0.5f, 0.5f, texMin, texMin);
            vertices[17] = new PositionTextured(0.5f, 0.5f, -0.5f, texMax, texMin);

            // Face 3
            vertices[18] = new PositionTextured(-0.5f, lowerY, -0.5f, texMax, yCorrection);
            vertices[19] = new PositionTextured(-0.5f, 0.5f, -0.5f, texMax, texMin);
            vertices[20] = new PositionTextured(0.5f, lowerY, -0.5f, texMin, yCorrection);

            vertices[21] = new PositionTextured(0.5f, lowerY, -0.5f, texMin, yCorrection);
            vertices[22] = new PositionTextured(-0.5f, 0.5f, -0.5f, texMax, texMin);
            vertices[23] = new PositionTextured(0.5f, 0.5f, -0.5f, texMin, texMin);

            // Face 4
            vertices[24] = new PositionTextured(-0.5f, 0.5f, -0.5f, texMin, texMin);
            vertices[25] = new PositionTextured(-0.5f, 0.5f, 0.5f, texMin, texMax);
            vertices[26] = new PositionTextured(0.5f, 0.5f, -0.5f, texMax, texMin);

            vertices[27] = new PositionTextured(0.5f, 0.5f, -0.5f, texMax, texMin);
            vertices[28] = new PositionTextured(-0.5f, 0.5f, 0.5f, texMin, texMax);
            vertices[29] = new PositionTextured(0.5f, 0.5f, 0.5f, texMax, texMax);

            // Row-vector order translates first and then scales, so the offset is scaled too:
            // scaling 100 with yOffset 0.1 lifts the box by 10 units.
            GeometryHelper.TransformVertices(vertices, Matrix.Translation(0, yOffset, 0)
                * MyMath.ScalingMatrix(scaling));

            return vertices;
        }

        public Geometry<PositionTextured> CreateSkyboxHalf(float scaling, float yOffset, float lowerAmount)
        {
            int nrVertices = 6 * 5;
            // A plain triangle list, matching the 30 independent vertices.
            var mesh = Pool.CreateGeometry<PositionTextured>(nrVertices, Usage.None, PrimitiveType.TriangleList);

            var vertices = CreateSkyboxVertices(scaling, yOffset, -lowerAmount);
            mesh.SetData(vertices, 0, 0);

            return mesh;
        }

        /// <summary>
        /// Pixel shader that returns the texel times Color; white leaves the texture unchanged.
        /// </summary>
        private const string effect1 =
            "\r\nsampler Texture;\r\nfloat4 Color;\r\n" +
            "float4 Coloring( float2 Tex : TEXCOORD0 ) : COLOR0\r\n{\r\n\treturn Color*tex2D(Texture,Tex);\r\n}\r\n\r\n" +
            "technique TColoring\r\n{\r\n\tpass P0\r\n\t{   \r\n\t\tpixelshader = compile ps_2_0 Coloring();\r\n\t}\r\n}";

        public ResourcePool Pool;
        public EffectShader coloringPS;
        public ShaderParameter<Color4> colorParameter;
    }
}
