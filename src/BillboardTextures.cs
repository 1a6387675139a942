using SlimDX.Direct3D9;
using SlimEngine;
using ZalraLix;

/// <summary>
/// The pictures the scene draws particles and billboards with, from the resource folder: the
/// particle halo and centre (the trail material, and an alpha-blended twin for views drawn into
/// their own target), the spark texture, and the glow, flare, shell and arrow billboards, which are
/// loaded when first used or when a show starts playing.
/// </summary>
internal sealed class BillboardTextures
{
    private readonly ResourcePool pool;
    private readonly GeometryFactory factory;
    private Billboard glow;
    private Billboard flare;
    private Billboard shell;
    private Billboard subShell;
    private DXTexture arrow;

    public readonly ComplexMaterial TrailTexture;
    public readonly ComplexMaterial SmokeTexture;
    public readonly DXTexture SparkTexture;

    public BillboardTextures(ResourcePool pool, GeometryFactory factory)
    {
        this.pool = pool;
        this.factory = factory;
        DXTexture halo = pool.LoadTexture(GlobalSettings.ResourceDirectory + "particle_halo.png", false);
        DXTexture center = pool.LoadTexture(GlobalSettings.ResourceDirectory + "particle_center.png", false);
        SparkTexture = pool.LoadTexture(GlobalSettings.ResourceDirectory + "spark_particle.png", false);
        TrailTexture = new ComplexMaterial(halo, new AlphaBlendState(true, Blend.One, Blend.One), new PointSpriteState(true));
        TrailTexture.MultiTextures.Add(center);
        SmokeTexture = new ComplexMaterial(halo, new AlphaBlendState(true, Blend.SourceAlpha, Blend.One), new PointSpriteState(true));
        SmokeTexture.MultiTextures.Add(center);
    }

    /// <summary>
    /// A soft additive glow facing the camera.
    /// </summary>
    public Billboard Glow
    {
        get
        {
            if (glow == null)
            {
                glow = LoadBillboard("particle_bloom.png");
            }
            return glow;
        }
    }

    /// <summary>
    /// The flash of a burst or launch, additive, facing the camera.
    /// </summary>
    public Billboard Flare
    {
        get
        {
            if (flare == null)
            {
                flare = LoadBillboard("flare.png");
            }
            return flare;
        }
    }

    /// <summary>
    /// A new billboard of a flying shell, turned with the shell's flight, for one shell to scale
    /// as its size is.
    /// </summary>
    public Billboard GetShellBillboard()
    {
        if (shell == null)
        {
            shell = factory.CreateBillboard(pool.LoadTexture(GlobalSettings.ResourceDirectory + "shell.png", true), 1f,
                new AlphaBlendState(true, Blend.SourceAlpha, Blend.InverseSourceAlpha));
        }
        return shell.Clone();
    }

    /// <summary>
    /// A new billboard of a small sub-shell, facing the camera.
    /// </summary>
    public Billboard GetSubShellBillboard()
    {
        if (subShell == null)
        {
            subShell = factory.CreateBillboard(pool.LoadTexture(GlobalSettings.ResourceDirectory + "subshell.png", true), 0.2f,
                new AlphaBlendState(true, Blend.SourceAlpha, Blend.InverseSourceAlpha));
            subShell.Alignment = BillboardAlignment.Camera;
        }
        return subShell.Clone();
    }

    public DXTexture GetArrowTexture()
    {
        if (arrow == null)
        {
            arrow = pool.LoadTexture(GlobalSettings.ResourceDirectory + "arrow.png", true);
        }
        return arrow;
    }

    /// <summary>
    /// Loads the billboards a show draws before it starts playing, so that loading does not hold
    /// up its first frames.
    /// </summary>
    public void Preload(Choreography choreography)
    {
        if (choreography != null)
        {
            Billboard loaded = Glow;
            loaded = Flare;
        }
    }

    private Billboard LoadBillboard(string file)
    {
        Billboard billboard = factory.CreateBillboard(pool.LoadTexture(GlobalSettings.ResourceDirectory + file, true), 1f,
            new AlphaBlendState(true, Blend.One, Blend.One));
        billboard.Alignment = BillboardAlignment.Camera;
        return billboard;
    }
}
