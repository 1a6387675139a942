internal sealed partial class GlareRenderer
{
    /// <summary>
    /// Lighting strategy picked in the constructor from the mode; RenderLightSources drives it
    /// through Update, ComputeDistance and DrawParticle. A mode other than Heatmap or Billboard
    /// leaves it unassigned.
    /// </summary>
    internal SpriteBase Lighting;
    private SpriteBase heatmap;
    private readonly SlimEngine.Renderer renderer;
    private readonly SlimEngine.ResourcePool resources;
    private readonly SlimEngine.ComplexMaterial material;
    private readonly SlimEngine.EffectShader effect;
    /// <summary>
    /// Pixel size of the view rendered from each light; the sprite rectangles, the viewport and
    /// pixelsPerUnit in RenderLightSources are all measured against it.
    /// </summary>
    private readonly System.Drawing.Size snapshotSize = new System.Drawing.Size(64, 64);
    /// <summary>
    /// Scratch list shared by every emitter in CollectRenderItems: cleared, filled by
    /// BuildBillboards, then copied into that emitter's buffer, so the order of those three calls
    /// matters.
    /// </summary>
    private readonly System.Collections.Generic.List<ColorTransform> colorTransforms = new System.Collections.Generic.List<ColorTransform>();
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Transfer of Ownership")]
    public GlareRenderer(SlimEngine.Renderer renderer, SlimEngine.GeometryFactory geometryFactory, SlimEngine.ResourcePool resources, GlareRenderer.LightingMode mode)
    {
        this.renderer = renderer;
        this.resources = resources;
        // One 32×32 falloff bitmap is handed to both the chosen lighting strategy and the separate
        // heatmap.
        System.Drawing.Bitmap falloff = CreateFalloffBitmap(32);
        SlimEngine.AlphaBlendState blendState;
        GlareRenderer.LightingMode selectedMode = mode;
        switch (selectedMode)
        {
            case GlareRenderer.LightingMode.Heatmap:
                {
                    Lighting = new HeatmapRenderer(falloff, snapshotSize);
                    break;
                }
            case GlareRenderer.LightingMode.Billboard:
                {
                    Lighting = new BillboardSnapshot(renderer, falloff, geometryFactory, resources, snapshotSize);
                    break;
                }
        }
        // Created for every mode, including Heatmap, where Lighting is a second HeatmapRenderer.
        heatmap = new HeatmapRenderer(falloff, snapshotSize);
        blendState = new SlimEngine.AlphaBlendState(true, SlimDX.Direct3D9.Blend.SourceAlpha, SlimDX.Direct3D9.Blend.InverseSourceAlpha);
        material = new SlimEngine.ComplexMaterial(resources.LoadTexture(ZalraLix.GlobalSettings.GetSkyboxesRoot() + ResourceStrings.DecodeString(-412335468), false), blendState);
        effect = resources.CompileEffectFromMemory(ResourceStrings.DecodeString(-412335429), ResourceStrings.DecodeString(-412332984), (System.Collections.Generic.IList<SlimDX.Direct3D9.Macro>)null);
        // Bound once here; every ParticleBuffer made in CollectRenderItems shares this effect and
        // material.
        effect.SetTexture(ResourceStrings.DecodeString(-412332969), material.Texture);
    }
    /// <summary>
    /// Cubic Hermite blend: t=0 gives start and t=1 gives end. With (1,0,0,0,t) it reduces to
    /// 1−3t²+2t³, so t=0.5 gives 1−0.75+0.25 = 0.5.
    /// </summary>
    public static float HermiteBlend(float start, float end, float startTangent, float endTangent, float t)
    {
        float t2 = t * t;
        float t3 = t2 * t;
        float h00 = 2f * t3 - 3f * t2 + 1f;
        float h01 = -2f * t3 + 3f * t2;
        float h10 = t3 - 2f * t2 + t;
        float h11 = t3 - t2;
        return h00 * start + h01 * end + h10 * startTangent + h11 * endTangent;
    }
    /// <summary>
    /// Builds a white square whose alpha falls smoothly from the centre to the edge of the unit
    /// circle. For size 32 the step is 0.0625, so column 16 sits at x=0 (alpha 255) and the last
    /// sample is at 0.9375. A distance of 0.5 gives weight 0.5 and alpha 127, because the cast
    /// truncates 127.5.
    /// </summary>
    private static System.Drawing.Bitmap CreateFalloffBitmap(int size)
    {
        float x, y, distance, weight;
        int row, column, alpha;
        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(size, size);
        float step = 2f / size;
        y = -1f;
        row = 0;
        while (row < size)
        {
            float ySquared = y * y;
            x = -1f;
            column = 0;
            while (column < size)
            {
                distance = (float)System.Math.Sqrt(x * x + ySquared);
                // Without this clamp the corners would brighten again: 1−3d²+2d³ rises past d=1,
                // and at d≈1.414 it gives about 0.66.
                if (distance > 1f)
                {
                    distance = 1f;
                }
                weight = HermiteBlend(1f, 0f, 0f, 0f, distance);
                alpha = (int)(weight * 255f);
                bitmap.SetPixel(column, row, System.Drawing.Color.FromArgb(alpha, 255, 255, 255));
                column = column + 1;
                x += step;
            }
            row = row + 1;
            y += step;
        }
        return bitmap;
    }
    /// <summary>
    /// For every light of every emitter, views the emitter from the light, measures each particle
    /// through the lighting strategy, and stores a per-kind light value in emitter.lightSources. An
    /// empty list returns before any renderer state changes; otherwise the camera is restored and
    /// the back buffer reactivated at the end.
    /// </summary>
    internal unsafe void RenderLightSources(System.Collections.Generic.List<ParticleEmitter> emitters)
    {
        if (emitters.Count == 0)
        {
            return;
        }
        int spriteSize;
        SlimEngine.Camera lightCamera;
        SlimDX.Vector4 color;
        float distance, measured, normalization;
        int index;
        SlimDX.Vector3 lightPosition;
        int area;
        System.Drawing.Point center;
        // The saved camera supplies the viewing direction when a light encloses the emitter, and
        // it is put back after the loop.
        SlimEngine.Camera previousCamera = renderer.CurrentCamera;
        // This One/InverseSourceAlpha blend state stays set for the whole pass and is not reset
        // afterwards.
        renderer.SetState(new SlimEngine.AlphaBlendState(true, SlimDX.Direct3D9.Blend.One, SlimDX.Direct3D9.Blend.InverseSourceAlpha));
        ParticleEmitter.ParticleDistanceComparer comparer;
        SlimDX.Vector3 direction;
        SlimDX.BoundingSphere bounds;
        float fov;
        SlimDX.Vector3 worldPosition;
        float pixelsPerUnit, worldSize;
        SlimDX.Vector3 screen;
        SlimDX.Direct3D9.Viewport viewport;
        System.Drawing.Rectangle rect;
        int left, top;
        SlimDX.Vector4 scale;
        foreach (ParticleEmitter emitter in emitters)
        {
            Lighting.Update(emitter);
            foreach (LightSource light in emitter.behavior.LightSources)
            {
                lightPosition = light.GetPosition();
                // Replaces any earlier array for this light with one sized by the particle count;
                // it is filled by particle kind below.
                emitter.lightSources[light] = new ParticleEmitter.SlotKey[emitter.GetParticleCount()];
                // When the light's sphere wholly contains the emitter's, the light is moved to its
                // radius beyond the emitter along the camera-to-emitter line. A zero direction
                // falls back to +X so Normalize never sees a zero vector.
                if (SlimDX.BoundingSphere.Contains(light.GetBoundingSphere(), emitter.GetBoundingSphere()) == SlimDX.ContainmentType.Contains)
                {
                    direction = emitter.Position - previousCamera.Position;
                    if (direction.LengthSquared() == 0f)
                    {
                        direction = new SlimDX.Vector3(1f, 0f, 0f);
                    }
                    direction.Normalize();
                    lightPosition = emitter.Position + direction * light.GetRadius();
                }
                lightCamera = new SlimEngine.Camera();
                bounds = emitter.GetBoundingSphere();
                // A 0.1 floor on the radius, like the distance floor below, keeps the field of
                // view and pixelsPerUnit finite.
                if (bounds.Radius < 0.1f)
                {
                    bounds.Radius = 0.1f;
                }
                lightCamera.SetParameters(lightPosition, bounds.Center);
                distance = (lightCamera.position - bounds.Center).Length();
                distance = System.Math.Max(0.1f, distance);
                // Field of view that frames the sphere: radius 1 at distance 10 gives 2·atan(0.1)
                // ≈ 0.199.
                fov = (float)System.Math.Atan((double)(bounds.Radius / distance)) * 2f;
                lightCamera.VerticalFov = fov;
                renderer.CurrentCamera = lightCamera;
                comparer = new ParticleEmitter.ParticleDistanceComparer(lightPosition, emitter.Position);
                comparer.SetDirection(ParticleEmitter.ParticleDistanceComparer.SortDirection.FrontToBack);
                // Sorted front to back as seen from the light, so particles nearer the light are
                // measured and drawn before those behind them.
                SlimEngine.SlimUtility.InsertionSort<ParticleSnapshot>((System.Collections.Generic.IList<ParticleSnapshot>)emitter.particles, (System.Collections.Generic.IComparer<ParticleSnapshot>)comparer);
                for (index = 0; index < emitter.particles.Length; index = index + 1)
                {
                    unsafe
                    {
                        fixed (ParticleSnapshot* particle = &emitter.particles[index])
                        {
                            worldPosition = (*particle).position + emitter.Position;
                            System.Drawing.Size size = snapshotSize;
                            // Snapshot width spread over the sphere's diameter: 64 / (2·1) = 32
                            // pixels per unit.
                            pixelsPerUnit = ((float)size.Width) / (2f * bounds.Radius);
                            // World width of a fixed angle at this distance: at distance 10 about
                            // 0.1286 units, times 32 gives 4.11, so spriteSize is 4; anything
                            // under 1 becomes 1.
                            worldSize = ((float)System.Math.Tan((double)(0.012857144f / 2f))) * distance * 2f;
                            float pixelSize = worldSize * pixelsPerUnit;
                            spriteSize = (int)pixelSize;
                            if (spriteSize < 1)
                            {
                                spriteSize = 1;
                            }
                            viewport = new SlimDX.Direct3D9.Viewport(0, 0, snapshotSize.Width, snapshotSize.Height, 1f, 200f);
                            screen = SlimEngine.Gui3DUtility.GetScreenCoordinatesForWorldPosition(worldPosition, SlimDX.Matrix.Identity, viewport, lightCamera.GetView() * lightCamera.GetProjection(snapshotSize.Width, snapshotSize.Height));
                            center = new System.Drawing.Point((int)screen.X, (int)screen.Y);
                            // Centred on the projected point, then shifted to start inside the
                            // snapshot and trimmed to its edges. A 4-pixel sprite centred at (1,1)
                            // starts at (−1,−1) and is moved to (0,0).
                            rect = new System.Drawing.Rectangle(new System.Drawing.Point(center.X - spriteSize / 2, center.Y - spriteSize / 2), new System.Drawing.Size(spriteSize, spriteSize));
                            left = ZalraLix.ExtensionMethodsShared.ClampTo(rect.Left, 0, snapshotSize.Width - spriteSize);
                            top = ZalraLix.ExtensionMethodsShared.ClampTo(rect.Top, 0, snapshotSize.Height - spriteSize);
                            rect = new System.Drawing.Rectangle(left, top, rect.Width, rect.Height);
                            rect = new System.Drawing.Rectangle(rect.Left, rect.Top, ZalraLix.ExtensionMethodsShared.ClampToMax(rect.Width, snapshotSize.Width - rect.Left), ZalraLix.ExtensionMethodsShared.ClampToMax(rect.Height, snapshotSize.Height - rect.Top));
                            // Modulate multiplies RGB by 5.7295775 and leaves W unchanged.
                            scale = new SlimDX.Vector4(5.7295775f, 5.7295775f, 5.7295775f, 1f);
                            measured = Lighting.ComputeDistance(emitter, bounds, particle, rect, lightCamera);
                            area = rect.Width * rect.Height;
                            // An empty rectangle counts as area 1, so the division below never
                            // divides by zero.
                            if (area == 0)
                            {
                                area = 1;
                            }
                            // A 4×4 rectangle gives 0.09 / (16·255) ≈ 0.0000221 per unit of
                            // measured value.
                            normalization = 0.09f / (area * 255f);
                            color = new SlimDX.Vector4(measured * normalization, measured * normalization, measured * normalization, 1f - emitter.fadeInRatio);
                            color = SlimDX.Vector4.Modulate(color, scale);
                            // The slot is picked by the particle's kind, not its index, and stores
                            // the value before the 5.73 and 1.5 factors.
                            ref ParticleEmitter.SlotKey slot = ref emitter.lightSources[light][(*particle).kind];
                            slot = new ParticleEmitter.SlotKey(measured * normalization);
                            // After the 1.5 boost, RGB is capped at 1. W is then rewritten because
                            // the boost also scaled it.
                            color = color * 1.5f;
                            if (color.X > 1f)
                            {
                                color.X = 1f;
                            }
                            if (color.Y > 1f)
                            {
                                color.Y = 1f;
                            }
                            if (color.Z > 1f)
                            {
                                color.Z = 1f;
                            }
                            color.W = 1f - emitter.fadeInRatio;
                            Lighting.DrawParticle(particle, ref worldPosition, color, renderer.CurrentCamera);
                        }
                    }
                }
            }
        }
        // Puts back the camera saved at the start and switches rendering back to the back buffer.
        renderer.CurrentCamera = previousCamera;
        renderer.BackBuffer.Activate();
    }
    /// <summary>
    /// Henyey–Greenstein phase with asymmetry 0.32. The cosine comes straight from the dot product,
    /// so the inputs must already be unit length. Facing directions (cos 1) give about 2.85 and
    /// opposed ones (cos −1) about 0.39.
    /// </summary>
    internal static float ComputePhase(SlimDX.Vector3 direction, SlimDX.Vector3 lightDirection)
    {
        float cosine = SlimDX.Vector3.Dot(direction, lightDirection);
        float asymmetry = 0.32f;
        float asymmetrySquared = asymmetry * asymmetry;
        return (1f - asymmetrySquared) / (float)System.Math.Pow(1f + asymmetrySquared - 2f * asymmetry * cosine, 1.5);
    }
    /// <summary>
    /// Per emitter: sorts particles by distance from the current camera, advances age, passes the
    /// ambient light to SetWind, builds billboards, and queues the emitter's buffer for drawing.
    /// Elapsed times of 1 or more leave the age unchanged.
    /// </summary>
    public void CollectRenderItems(System.Collections.Generic.List<ParticleEmitter> emitters, SlimEngine.Renderer activeRenderer, float elapsed, SceneBackground background, DepthSortedList drawList)
    {
        ParticleBuffer buffer;
        foreach (ParticleEmitter emitter in emitters)
        {
            SlimEngine.SlimUtility.InsertionSort<ParticleSnapshot>((System.Collections.Generic.IList<ParticleSnapshot>)emitter.particles, (System.Collections.Generic.IComparer<ParticleSnapshot>)new ParticleEmitter.ParticleDistanceComparer(activeRenderer.CurrentCamera.Position, emitter.Position));
            if (elapsed < 1f)
            {
                emitter.age += elapsed;
            }
            emitter.SetWind(background.GetEnvironment().AmbientLight);
            colorTransforms.Clear();
            emitter.BuildBillboards(activeRenderer.CurrentCamera, colorTransforms);
            // The buffer is created on first use and then kept on the emitter, so each later frame
            // only refills it.
            if ((object)emitter.buffer == null)
            {
                buffer = new ParticleBuffer(resources);
                buffer.Effect = (SlimEngine.IEffectShader)effect;
                buffer.Material = material;
                emitter.buffer = buffer;
            }
            emitter.buffer.Fill(colorTransforms);
            drawList.Add(new DrawEntry(emitter.buffer));
        }
    }
}
