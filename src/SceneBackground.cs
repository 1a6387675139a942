/*
 * Draws the environment around the scene. Render picks the sky, which is either a screen quad
 * built from one image or a skybox, and then calls RenderScene. RenderScene draws the shadowed
 * ground and per-light planar shadows of world objects under a stencil mask. It queues the lit
 * objects into a depth-sorted list, and after it returns the glare render queue runs. A world
 * object's model is loaded through Assimp when an instance is rendered without a cached one, and
 * models no longer referenced are disposed when the environment is set. SetEnvironment hooks the
 * environment's Changed event, which reloads sky textures and points height queries at the shadow
 * mapper. UpdateLights and ResetLights feed cue lights into the shared effect collection, the
 * object bindings and the render queue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.IO;
using System.Linq.Bridge;
using ZalraLix;
using ZalraLix.Graphics;
using ZalraLix.UI.GenericUI;
using ZalraLix.World;
using SlimDX;
using SlimEngine;
using SlimEngineAssimp;

/// <summary>
/// Renders the sky, the ground with shadows and the world objects of the current environment.
/// </summary>
internal sealed class SceneBackground : IHeightDetermination, IDisposable
{
    private DXTexture backgroundTexture;
    /// <summary>
    /// Screen quad for the SingleImage sky; LoadBackgroundImage rebuilds it, and Render draws it
    /// only when it is non-null.
    /// </summary>
    public SceneObject backgroundQuad;
    private IRenderAndDisposable backgroundOverlay;
    private readonly Renderer renderer;
    private readonly ResourcePool resourcePool;
    private readonly GeometryFactory geometryFactory;
    private SkyboxRenderer skyboxRenderer;
    private readonly AssimpLoader assimpLoader;
    private BackgroundEffectFactory backgroundEffect;
    private ShadowMapper shadowMapper;
    /// <summary>
    /// Stays null until OnEnvironmentChanged assigns the shadow mapper; GetModelHeight and model
    /// preloading read it.
    /// </summary>
    private IHeightDetermination heightDetermination;
    private MortarTrailRenderer mortarTrailRenderer;
    private readonly SceneRenderer2 sceneRenderer;
    private readonly DXTexture groundTexture;
    private readonly bool modelFlag;
    private readonly bool renderShadows;
    private readonly MultiLightEffect lightEffect;
    private RenderQueue renderQueue;
    /// <summary>
    /// Together with backgroundImagePath, forms the key LoadBackgroundImage compares to decide
    /// whether the quad can be kept.
    /// </summary>
    private FWEnvironment.Bg2DPositioningModeEnum positioningMode;
    public bool hideSky;
    /// <summary>
    /// Set first in Dispose so that Changed events arriving during or after teardown are ignored.
    /// </summary>
    private bool disposed;
    /// <summary>
    /// Set by SetCues and consumed once by the next RenderScene, which hands the cues to the mortar
    /// trail renderer and then clears the field.
    /// </summary>
    private Cue3DCollection pendingCues;
    private FWEnvironment environment;
    /// <summary>
    /// One loaded model per world object, shared by every instance of that object; entries removed
    /// by RemoveUnusedModels are disposed.
    /// </summary>
    private readonly ObjectModelMap models = new ObjectModelMap();
    /// <summary>
    /// Cue items still alive; UpdateLights ages them each call and drops the empty ones.
    /// </summary>
    private List<CueItem> cueItems = new List<CueItem>(128);
    private EffectCollection effects = EffectCollection.Create(null);
    private string backgroundImagePath = ResourceStrings.DecodeString(-412307574);
    private SkyboxRenderer.SkyboxTextureSet skyboxTextures = new SkyboxRenderer.SkyboxTextureSet();

    /// <summary>
    /// Source-alpha / inverse-source-alpha blending, set before the lit object pass in RenderScene.
    /// </summary>
    public static readonly AlphaBlendState alphaBlendState = new AlphaBlendState(true, SlimDX.Direct3D9.Blend.SourceAlpha, SlimDX.Direct3D9.Blend.InverseSourceAlpha);

    public SceneBackground(SceneRenderer2 sceneRenderer, Renderer renderer, ResourcePool resourcePool, GeometryFactory geometryFactory, bool modelFlag, bool renderShadows)
    {
        this.modelFlag = modelFlag;
        this.renderer = renderer;
        this.sceneRenderer = sceneRenderer;
        this.resourcePool = resourcePool;
        this.geometryFactory = geometryFactory;
        this.renderShadows = renderShadows;
        // The environment is stored without going through SetEnvironment, so no Changed handler is
        // attached and no sky or height source exists until SetEnvironment is called.
        SetEnvironmentValue(FWEnvironment.Empty);
        backgroundEffect = new BackgroundEffectFactory(sceneRenderer.Device);
        skyboxRenderer = new SkyboxRenderer(resourcePool, geometryFactory, backgroundEffect);
        assimpLoader = AssimpLoader.Instance;
        lightEffect = new MultiLightEffect(sceneRenderer.Device, false);
        // The ground texture is loaded once from the skyboxes root and bound for every ground
        // pass.
        groundTexture = resourcePool.LoadTexture(GlobalSettings.GetSkyboxesRoot() + ResourceStrings.DecodeString(-412307563), true);
        shadowMapper = new ShadowMapper(sceneRenderer, lightEffect);
        mortarTrailRenderer = new MortarTrailRenderer(lightEffect, sceneRenderer);
        renderQueue = new RenderQueue(new GlareRenderer(renderer, geometryFactory, resourcePool, GlareRenderer.LightingMode.Heatmap));
    }

    public FWEnvironment GetEnvironment()
    {
        return environment;
    }

    protected void SetEnvironmentValue(FWEnvironment value)
    {
        environment = value;
    }

    internal bool RequiresDepthAndAA()
    {
        return GetEnvironment().NeedsZAndAA;
    }

    public bool ShowsSky()
    {
        // True for a single image sky, or for a skybox only when the ground is shown; hideSky
        // overrides both.
        return !hideSky && (GetEnvironment().SkyMode == FWEnvironment.SkyEnum.SingleImage
            || GetEnvironment().SkyMode == FWEnvironment.SkyEnum.Skybox && GetEnvironment().ShowGround);
    }

    public IList<CueItem> GetLights()
    {
        return effects.GetItems();
    }

    /// <summary>
    /// Draws the ground, then (with renderShadows) a planar shadow per object for each light group,
    /// then queues each object for the lit pass into depthList, and finally updates and draws
    /// mortar trails.
    /// </summary>
    private void RenderScene(Renderer renderer, bool showGround, bool renderObjects, Vector3 cameraPosition, IList<LightSource> lights, DepthSortedList depthList)
    {
        List<LightSource> shadowLights = effects.items.GetShadowLightList();
        List<LightSource> allLights = effects.items.GetLightList();
        lightEffect.SetTechnique(ResourceStrings.DecodeString(-412307549));
        // The caller's lights are appended to this frame's lists, so they light the ground
        // alongside the environment's own shadow lights.
        shadowLights.AddRange(lights);
        allLights.AddRange(lights);
        lightEffect.SetLights(shadowLights);
        backgroundEffect.SetBrightness(GetEnvironment().BackgroundBrightness);
        if (renderer.AutoDepthStencilEnabled)
        {
            renderer.SetState(DepthBufferState.ReadWrite);
        }
        if (showGround)
        {
            lightEffect.BindTexture(groundTexture, null);
            shadowMapper.Render(renderer);
        }
        renderer.ResetMaterialHack();
        // Without a world or an object list, only the ground and trails are drawn.
        if (renderObjects && GetEnvironment().World != null && GetEnvironment().World.Objects != null)
        {
            if (renderShadows)
            {
                BindingList<WorldObjectInstance> objects = GetEnvironment().World.Objects;
                lightEffect.SetTechnique(ResourceStrings.DecodeString(-412307531));
                // A fragment is drawn only while its pixel's stencil is 0, and both pass and fail
                // increment it, so overlapping shadow geometry from one light darkens a pixel only
                // once.
                renderer.Device.SetRenderState(SlimDX.Direct3D9.RenderState.StencilEnable, true);
                renderer.Device.SetRenderState(SlimDX.Direct3D9.RenderState.StencilFail, SlimDX.Direct3D9.StencilOperation.Increment);
                renderer.Device.SetRenderState(SlimDX.Direct3D9.RenderState.StencilPass, SlimDX.Direct3D9.StencilOperation.Increment);
                renderer.Device.SetRenderState(SlimDX.Direct3D9.RenderState.StencilFunc, SlimDX.Direct3D9.Compare.Equal);
                renderer.Device.SetRenderState(SlimDX.Direct3D9.RenderState.StencilRef, 0);
                bool firstLight = true;
                foreach (LightGroup light in effects.items)
                {
                    // The stencil is cleared between light groups so each light gets its own
                    // once-per-pixel mask; the first light uses the stencil as it arrived.
                    if (!firstLight)
                    {
                        renderer.Clear(SlimDX.Direct3D9.ClearFlags.Stencil, Color.White);
                    }
                    firstLight = false;
                    for (int index = 0; index < objects.Count; index++)
                    {
                        WorldObjectInstance instance = GetEnvironment().World.Objects[index];
                        float radius = instance.GetBoundingRadius();
                        Vector3 lightPosition = GetLightPosition(light, radius);
                        Vector3 direction = instance.Position - lightPosition;
                        direction.Normalize();
                        // The shadow is sampled at the point one bounding radius beyond the
                        // object's centre, away from the light, dropped to the ground at Y = 0.
                        Vector3 groundPoint = instance.Position + direction * radius;
                        groundPoint.Y = 0f;
                        Color4 lightColor = light.ColorAt(lightPosition, groundPoint);
                        Color4 shadowedColor = MultiLightEffect.ComputeLightColor(lightPosition, groundPoint, lightColor);
                        Color4 totalColor = default(Color4);
                        foreach (LightGroup other in effects.items)
                        {
                            totalColor += MultiLightEffect.ComputeLightColor(GetLightPosition(other, radius), groundPoint, other.GetColor());
                        }
                        float ambient = GetEnvironment().AmbientLight;
                        totalColor += new Color4(ambient, ambient, ambient);
                        totalColor.Alpha = 0f;
                        // Per channel, the tint is the share of total light (all groups plus
                        // ambient) left when this light is blocked. Example: a total red of 1.0
                        // with 0.4 from this light gives 0.6. A zero total channel gives 0 times
                        // infinity, which is NaN and is replaced by 0.1 below.
                        Color4 tint = (totalColor - shadowedColor) * new Color4(1f / totalColor.Red, 1f / totalColor.Green, 1f / totalColor.Blue);
                        if (float.IsNaN(tint.Red))
                        {
                            tint.Red = 0.1f;
                        }
                        if (float.IsNaN(tint.Green))
                        {
                            tint.Green = 0.1f;
                        }
                        if (float.IsNaN(tint.Blue))
                        {
                            tint.Blue = 0.1f;
                        }
                        // Shadows whose strongest tint channel is below 1/255 are not drawn.
                        if (!(tint.MaxColorComponent() < 0.003921569f))
                        {
                            lightEffect.ViewProjection.Set(instance.GetTransformation());
                            lightEffect.AmbientColor.Set(light.GetColor());
                            lightEffect.EyePosition.Set(lightPosition);
                            lightEffect.TintColor.Set(tint);
                            RenderObject(instance, true, light, false, depthList, lightPosition);
                        }
                    }
                }
                // Stencil testing is switched off and read-write depth restored before the lit
                // pass.
                renderer.Device.SetRenderState(SlimDX.Direct3D9.RenderState.StencilEnable, false);
                renderer.SetState(DepthBufferState.ReadWrite);
            }
            lightEffect.SetTechnique(ResourceStrings.DecodeString(-412307898));
            renderer.SetState(alphaBlendState);
            // In the lit pass, each instance's own binding lights plus the caller's lights are
            // set, and the instance is queued into depthList rather than drawn.
            foreach (WorldObjectInstance instance in GetEnvironment().World.Objects)
            {
                List<LightSource> objectLights = instance.binding.items.GetLightList();
                if (lights != null)
                {
                    objectLights.AddRange(lights);
                }
                lightEffect.SetLights(objectLights);
                RenderObject(instance, false, null, false, depthList, Vector3.Zero);
            }
        }
        renderer.ResetAllRedundancyChecksHack();
        // Cues from SetCues update the trails once and are then dropped, so later frames do not
        // apply them again.
        if (pendingCues != null)
        {
            mortarTrailRenderer.UpdateFromCues(pendingCues, cameraPosition, this);
            pendingCues = null;
        }
        mortarTrailRenderer.Draw(renderer);
    }

    /// <summary>
    /// Takes the group's weighted centre and raises its height to at least 1 and at least
    /// minimumHeight. Example: a centre Y of 0.5 with a radius of 3 gives 3, and a centre Y of 5
    /// stays 5.
    /// </summary>
    private static Vector3 GetLightPosition(LightGroup light, float minimumHeight)
    {
        Vector3 position = light.WeightedCenter();
        position.Y = Math.Max(1f, position.Y);
        if (position.Y < minimumHeight)
        {
            position.Y = Math.Max(minimumHeight, position.Y);
        }
        return position;
    }

    /// <summary>
    /// Looks up the cached model for the instance's object. On a miss it runs LoadModels and
    /// retries once with retried set, and a second miss throws. The shadow pass draws at once
    /// through a flattening matrix; the normal pass only prepares the instance and adds its scene
    /// object to depthList.
    /// </summary>
    private void RenderObject(WorldObjectInstance instance, bool shadowPass, LightGroup light, bool retried, DepthSortedList depthList, Vector3 lightPosition)
    {
        Contract.Requires(instance.Object != null);
        AssimpModel model;
        models.TryGetValue(instance.Object, out model);
        if (model == null)
        {
            if (retried)
            {
                throw new InvalidOperationException(ResourceStrings.DecodeString(-412307870) + shadowPass);
            }
            LoadModels();
            RenderObject(instance, shadowPass, light, true, depthList, lightPosition);
        }
        else
        {
            Matrix transformation = instance.GetTransformation() * Matrix.Translation(0f, 0f, 0f);
            if (shadowPass)
            {
                // Matrix.Shadow with w = 1 treats the light as a point light at lightPosition and
                // squashes the model onto shadowMapper.GroundPlane.
                Matrix shadow = Matrix.Shadow(new Vector4(lightPosition.X, lightPosition.Y, lightPosition.Z, 1f), shadowMapper.GroundPlane);
                // The model is shared by all instances, so this flag is set again on every call to
                // match the current pass.
                model.overrideHLSLTexturesViaRenderer = false;
                instance.DoShadowRender(lightEffect, model, transformation * shadow, renderer);
            }
            else
            {
                model.overrideHLSLTexturesViaRenderer = true;
                instance.PrepareForRender(lightEffect, model, renderer.AutoDepthStencilEnabled);
                depthList.Add(new DrawEntry(instance.so));
            }
        }
    }

    /// <summary>
    /// Moves the Changed subscription from the old environment to the new one, applies the new
    /// settings at once, and disposes models the new world no longer uses. Passing null, as Dispose
    /// does, only unsubscribes and prunes.
    /// </summary>
    public void SetEnvironment(FWEnvironment value)
    {
        if (GetEnvironment() != null)
        {
            GetEnvironment().Changed -= OnEnvironmentChanged;
        }
        SetEnvironmentValue(value);
        if (value != null)
        {
            value.Changed += OnEnvironmentChanged;
            OnEnvironmentChanged();
        }
        RemoveUnusedModels();
    }

    /// <summary>
    /// With no environment or world, every cached model counts as unused; otherwise unused means
    /// its object appears in no instance. The keys are copied to a list first, so removing entries
    /// inside the loop is allowed.
    /// </summary>
    private void RemoveUnusedModels()
    {
        IEnumerable<WorldObject> unused;
        if (GetEnvironment() == null || GetEnvironment().World == null)
        {
            unused = models.Select(pair => pair.Key).ToList();
        }
        else
        {
            List<WorldObject> loaded = models.Keys.ToList();
            unused = loaded.Except(GetEnvironment().World.Objects.Select(instance => instance.Object));
        }
        foreach (WorldObject worldObject in unused)
        {
            models[worldObject].Dispose();
            models.Remove(worldObject);
        }
    }

    /// <summary>
    /// Loads every object that the world references but the cache lacks, showing a loading bar on a
    /// separate thread when there is work. An object whose file fails to load gets a null Model.
    /// Its instances are then switched to a copy of an empty object from ModelLibrary, and a
    /// recursive call loads those replacements.
    /// </summary>
    private void LoadModels()
    {
        LoadContext context = new LoadContext();
        context.owner = this;
        RemoveUnusedModels();
        // Distinct means an object shared by several instances is loaded once.
        context.objectsToLoad = GetEnvironment().World.Objects
            .Where(instance => !models.ContainsKey(instance.Object))
            .Select(instance => instance.Object)
            .ToList()
            .Distinct();
        context.loadingBar = null;
        if (context.objectsToLoad.Count() > 0)
        {
            context.loadingBar = new LoadingBAr(ResourceStrings.DecodeString(-412307933));
            context.loadingBar.ShowInSeparateThread();
        }
        context.loadedCount = 0;
        string preloadMessage = null;
        foreach (WorldObject worldObject in context.objectsToLoad)
        {
            AssimpModelData data = null;
            try
            {
                data = assimpLoader.Load(worldObject.FileName);
            }
            catch (ThreeDModelException ex)
            {
                // The error is shown to the user and data stays null, so the loop goes on with the
                // next object.
                Dialogs.ShowError(ResourceStrings.DecodeString(-412307765), ex, DiagnosticsInfo.Create(sceneRenderer));
            }
            if (data == null)
            {
                worldObject.Model = null;
            }
            else
            {
                AssimpModel model = new AssimpModel(data, modelFlag);
                // Progress is reported through context.ReportLoadProgress, and preloadMessage is
                // shared by reference across all preloads in this call.
                model.Preload(resourcePool, context.ReportLoadProgress, true, false, heightDetermination, ref preloadMessage);
                worldObject.Model = model;
                models.Add(worldObject, model);
            }
            context.loadedCount++;
        }
        List<WorldObjectInstance> missing = GetEnvironment().World.Objects
            .Where(instance => instance.Object.Model == null)
            .ToList();
        foreach (WorldObjectInstance instance in missing)
        {
            instance.Object = ModelLibrary.Instance.GetCopyOfEmpty(instance.Object);
        }
        if (missing.Count > 0)
        {
            LoadModels();
        }
        // The bar is closed and disposed on its own thread; an InvalidOperationException there is
        // swallowed so loading still completes.
        if (context.loadingBar != null)
        {
            try
            {
                context.loadingBar.CloseInvoke();
                context.loadingBar.InvokeIfNecessary(context.DisposeLoadingBar);
            }
            catch (InvalidOperationException)
            {
            }
        }
    }

    /// <summary>
    /// Rebuilds the sky resources for the current sky mode, sets light attenuation from the ambient
    /// level and routes height queries to the shadow mapper.
    /// </summary>
    private void OnEnvironmentChanged()
    {
        if (disposed)
        {
            return;
        }
        if (GetEnvironment().SkyMode == FWEnvironment.SkyEnum.SingleImage)
        {
            LoadBackgroundImage(GetEnvironment().BackgroundImg);
        }
        else if (GetEnvironment().SkyMode == FWEnvironment.SkyEnum.Skybox)
        {
            SkyboxRenderer.SkyboxTextureSet textures = new SkyboxRenderer.SkyboxTextureSet();
            textures.paths = new string[SkyboxRenderer.SkyboxTextureSet.DefaultPaths.Length];
            string[] extensions = new string[]
            {
                ResourceStrings.DecodeString(-412307730),
                ResourceStrings.DecodeString(-412307740),
                ResourceStrings.DecodeString(-412307718)
            };
            string folder = GetEnvironment().SkyboxFolderResolved;
            // Each skybox face slot takes the first existing file built from the folder, the
            // face's default path, a fixed string and each extension in turn. A face with no match
            // keeps a null path, and a missing folder leaves every slot null.
            if (Directory.Exists(folder))
            {
                for (int index = 0; index < textures.paths.Length; index++)
                {
                    string basePath = folder + SkyboxRenderer.SkyboxTextureSet.DefaultPaths[index];
                    foreach (string extension in extensions)
                    {
                        string file = basePath + ResourceStrings.DecodeString(-412300746) + extension;
                        if (File.Exists(file))
                        {
                            textures.paths[index] = file;
                            break;
                        }
                    }
                }
            }
            // The new set replaces the old one whole and is passed to the skybox renderer by the
            // next Render.
            skyboxTextures = textures;
        }
        lightEffect.SetAttenuation(GetEnvironment().AmbientLight);
        heightDetermination = shadowMapper;
    }

    /// <summary>
    /// Returns true without work when the path and positioning mode match the last call; otherwise
    /// it disposes the old texture, quad and overlay and builds a new quad. The path and mode are
    /// recorded before loading, so repeating a failed call returns true without retrying. An empty
    /// path leaves no quad.
    /// </summary>
    public bool LoadBackgroundImage(string path)
    {
        if (backgroundImagePath == path && positioningMode == GetEnvironment().Bg2DPositioningMode)
        {
            return true;
        }
        backgroundImagePath = path;
        positioningMode = GetEnvironment().Bg2DPositioningMode;
        if (backgroundTexture != null)
        {
            backgroundTexture.Dispose();
            backgroundTexture = null;
        }
        if (backgroundQuad != null)
        {
            backgroundQuad.Dispose();
            backgroundQuad = null;
        }
        if (backgroundOverlay != null)
        {
            backgroundOverlay.Dispose();
            backgroundOverlay = null;
        }
        if (!string.IsNullOrEmpty(path))
        {
            try
            {
                // Relative paths are resolved against the skyboxes root.
                if (!Path.IsPathRooted(path))
                {
                    path = Path.Combine(GlobalSettings.GetSkyboxesRoot(), path);
                }
                backgroundTexture = resourcePool.LoadTexture(path, true);
                Size imageSize = backgroundTexture.SourceImageSize;
                float imageAspect = (float)imageSize.Width / (float)imageSize.Height;
                Size screenSize = renderer.BackBuffer.Size;
                float screenAspect = (float)screenSize.Width / (float)screenSize.Height;
                SizeF quadSize;
                // Fill example with a 16:9 screen (1.778): a 4:3 image (1.333) gives Height 1.333
                // and Width 1. A 2:1 image gives Height 0.889, which is below 1, so the quad
                // becomes Width 1.125 and Height 1.
                if (GetEnvironment().Bg2DPositioningMode == FWEnvironment.Bg2DPositioningModeEnum.Fill)
                {
                    if (GetEnvironment().BackgroundImgScreenquadSize.IsEmpty)
                    {
                        quadSize = new SizeF(1f, 1f);
                        quadSize.Height = screenAspect / imageAspect;
                        if (quadSize.Height < 1f)
                        {
                            quadSize.Width = 1f / quadSize.Height;
                            quadSize.Height = 1f;
                        }
                    }
                    else
                    {
                        SizeF configuredSize = GetEnvironment().BackgroundImgScreenquadSize;
                        quadSize = new SizeF(configuredSize.Width, configuredSize.Height);
                        // A configured size keeps its height and derives the width; with height
                        // 1.5, a 16:9 screen and a 4:3 image, the width is 1.5 / 1.333 = 1.125.
                        quadSize.Width = quadSize.Height / (screenAspect / imageAspect);
                    }
                    GetEnvironment().LastUsedScreenquadSized_NotSerialized = new SizeF(quadSize.Width, quadSize.Height);
                }
                else
                {
                    // Other modes keep the height at 1 and set the width to imageAspect /
                    // screenAspect, such as 0.75 for a 4:3 image on a 16:9 screen.
                    quadSize = new SizeF(1f / (screenAspect / imageAspect), 1f);
                }
                ScreenQuad quad = geometryFactory.CreateScreenQuad(quadSize.Width, quadSize.Height, renderer.BackBuffer.Size);
                quad.Material = new ComplexMaterial(backgroundTexture);
                quad.Effect = backgroundEffect;
                backgroundQuad = quad;
            }
            catch (FileNotFoundException)
            {
                return false;
            }
            catch (SlimException)
            {
                return false;
            }
        }
        return true;
    }

    [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "launchPos")]
    [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "box")]
    public void Dispose()
    {
        // Marks the instance disposed first, frees the shadow mapper, light effect and cached
        // models, then detaches from the environment.
        disposed = true;
        if (shadowMapper != null)
        {
            shadowMapper.Dispose();
        }
        shadowMapper = null;
        if (lightEffect != null)
        {
            lightEffect.Dispose();
        }
        foreach (AssimpModel model in models.Values)
        {
            model.Dispose();
        }
        models.Clear();
        // The cache is already empty, so the pruning done inside SetEnvironment finds nothing.
        SetEnvironment(null);
        Utility.DisposeAndNull(ref mortarTrailRenderer);
        Utility.DisposeAndNull(ref skyboxRenderer);
        if (backgroundEffect != null)
        {
            backgroundEffect.Dispose();
        }
        backgroundEffect = null;
    }

    /// <summary>
    /// showGround is the environment's ShowGround when ground rendering is requested, true when
    /// there is no environment, and false when ground rendering is not requested.
    /// </summary>
    internal void Render(Vector3 cameraPosition, bool renderObjects, bool renderGround, IList<LightSource> lights, float time, DepthSortedList depthList)
    {
        bool showGround;
        if (renderGround)
        {
            if (GetEnvironment() != null)
            {
                showGround = GetEnvironment().ShowGround;
            }
            else
            {
                showGround = true;
            }
        }
        else
        {
            showGround = false;
        }
        renderer.ResetMaterialHack();
        float farClip = renderer.CurrentCamera.farClip;
        // The far clip is widened to 100000 only while the sky is drawn, then restored before the
        // scene pass.
        renderer.CurrentCamera.farClip = 100000f;
        renderer.ApplyCamera();
        if (!hideSky && GetEnvironment() != null)
        {
            if (GetEnvironment().SkyMode == FWEnvironment.SkyEnum.SingleImage && backgroundQuad != null)
            {
                backgroundQuad.Render(renderer);
            }
            else if (GetEnvironment().SkyMode == FWEnvironment.SkyEnum.Skybox)
            {
                skyboxRenderer.ApplyMode(skyboxTextures, showGround);
                skyboxRenderer.Render(renderer);
            }
        }
        renderer.CurrentCamera.farClip = farClip;
        renderer.ApplyCamera();
        RenderScene(renderer, showGround, renderObjects, cameraPosition, lights, depthList);
        // Depth becomes read-only for the render queue, so queued glare is depth-tested without
        // writing depth.
        renderer.SetState(DepthBufferState.Read);
        renderQueue.Render(renderer, time, this, depthList);
    }

    internal void OnTick(float elapsed)
    {
    }

    /// <summary>
    /// Depends on heightDetermination, which OnEnvironmentChanged sets.
    /// </summary>
    public float GetModelHeight(float x, float z)
    {
        return heightDetermination.GetHeight(x, z);
    }

    /// <summary>
    /// Casts an upward ray from ground level at (x, z) through each instance that has a cached
    /// model and keeps the highest hit Y, starting from 0. A missing environment or object list
    /// throws, while a missing world returns float.MinValue, so GetHeight falls back to the model
    /// height.
    /// </summary>
    private float GetObjectHeight(float x, float z)
    {
        if (GetEnvironment() == null)
        {
            throw new InvalidOperationException(ResourceStrings.DecodeString(-412307728));
        }
        if (GetEnvironment().World == null)
        {
            return float.MinValue;
        }
        if (GetEnvironment().World.Objects == null)
        {
            throw new InvalidOperationException(ResourceStrings.DecodeString(-412307816));
        }
        float height = 0f;
        Ray ray = new Ray(new Vector3(x, 0f, z), new Vector3(0f, 1f, 0f));
        foreach (WorldObjectInstance instance in GetEnvironment().World.Objects)
        {
            AssimpModel model;
            if (models.TryGetValue(instance.Object, out model))
            {
                Vector3 hit;
                instance.IntersectRay(ref ray, out hit);
                height = Math.Max(height, hit.Y);
            }
        }
        return height;
    }

    /// <summary>
    /// Returns the higher of the height source's value and the object ray height.
    /// </summary>
    public float GetHeight(float x, float z)
    {
        return Math.Max(GetModelHeight(x, z), GetObjectHeight(x, z));
    }

    /// <summary>
    /// Ages the existing cues and scales the incoming cues' intensity in place by the user's
    /// light-on-environment factor. It then passes them to the effect collection, to the binding of
    /// every instance whose object has a model, and to the render queue.
    /// </summary>
    internal void UpdateLights(IList<CueItem> cues, float elapsed)
    {
        Contract.Requires(cues != null);
        Contract.Assume(cueItems != null);
        Contract.Assume(effects != null);
        Contract.Assume(GetEnvironment() != null);
        Contract.Assume(GetEnvironment().World != null);
        Contract.Assume(GetEnvironment().World.Objects != null);
        // Walks backwards so that RemoveAt does not shift items that have not been visited yet.
        for (int index = cueItems.Count - 1; index >= 0; index--)
        {
            cueItems[index].Update(elapsed);
            if (cueItems[index].IsEmpty())
            {
                cueItems.RemoveAt(index);
            }
        }
        foreach (CueItem cue in cues)
        {
            cue.Intensity *= GlobalSettings.CurrentUserSettings.GraphicsModSettings.LightOnEnvironmentFactor;
        }
        cueItems.AddRange(cues);
        effects.AddCueLights(cues);
        foreach (WorldObjectInstance instance in GetEnvironment().World.Objects)
        {
            if (instance.Object.Model != null)
            {
                Contract.Assume(instance != null);
                Contract.Assume(instance.binding != null);
                instance.binding.AddCueLights(cues);
            }
        }
        renderQueue.Update(cues);
    }

    /// <summary>
    /// Clears pending lights on the effect collection and on every instance binding, then empties
    /// the render queue. Without an environment or world it returns before the queue is cleared.
    /// </summary>
    internal void ResetLights()
    {
        if (effects != null)
        {
            effects.ClearPending();
        }
        if (GetEnvironment() == null)
        {
            return;
        }
        if (GetEnvironment().World == null)
        {
            return;
        }
        foreach (WorldObjectInstance instance in GetEnvironment().World.Objects)
        {
            if (instance.binding != null)
            {
                instance.binding.ClearPending();
            }
        }
        renderQueue.Clear();
    }

    /// <summary>
    /// Queues the emitter with the effect collection's current lights.
    /// </summary>
    internal void ApplyLights(ParticleEmitter emitter)
    {
        renderQueue.Add(emitter, GetLights());
    }

    internal void SetCues(Cue3DCollection cues)
    {
        pendingCues = cues;
    }

    public long GetShadowPassTicks()
    {
        return renderQueue.GetCount();
    }

    public long GetLightPassTicks()
    {
        return renderQueue.GetTotalSize();
    }

    public long GetPostPassTicks()
    {
        return renderQueue.GetTotalCount();
    }

    /// <summary>
    /// Per-call LoadModels state that the progress and dispose callbacks read.
    /// </summary>
    private sealed class LoadContext
    {
        public IEnumerable<WorldObject> objectsToLoad;
        public LoadingBAr loadingBar;
        public int loadedCount;
        public SceneBackground owner;

        /// <summary>
        /// Overall progress is finished objects plus the current object's fraction, over the total.
        /// Example: with 4 objects, 1 done and the current one at 0.5, progress is 0.25 + 0.125 =
        /// 0.375.
        /// </summary>
        public void ReportLoadProgress(float progress)
        {
            loadingBar.SetProgress((float)loadedCount / (float)objectsToLoad.Count() + progress / objectsToLoad.Count());
        }

        public void DisposeLoadingBar()
        {
            loadingBar.Dispose();
        }
    }
}
