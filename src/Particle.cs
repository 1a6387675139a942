/*
 * Holds one particle's render state: its materials, effects, vertex buffer and timing window.
 * birthStamp and deathStamp are compared with the shared timer's frame timestamp. The particle
 * draws only from its birth time on, and it counts as alive until its death time. Before each
 * draw, Apply picks the camera or normal material, attaches the effect, and fills the per-particle
 * setup from timer values and the TimedValue's duration. Particles sort by particle type, and
 * IsVisible defers to the TimedValue's optional condition.
 */
using System;
using ZalraLix.Graphics;
using SlimEngine;
using SlimDX;

internal sealed class Particle : IComparable<Particle>, RenderItem, SlimEngine.IRenderable, System.IDisposable, ZalraLix.Graphics.IGraphicsObject, ZalraLix.IMortalGraphicsObject
{
    #region Properties & Fields - Public

    /// <summary>
    /// The scene object record.
    /// </summary>
    public SlimEngine.SceneObject sceneObject;

    /// <summary>
    /// Timing information needed for each particle.
    /// </summary>
    public SlimEngine.ITimer timer;

    private SlimEngine.ComplexMaterial normalMaterial;

    private SlimEngine.ComplexMaterial cameraMaterial;

    public PooledGeometry<ZalraLix.ParticleVertex> vertexBuffer;

    /// <summary>
    /// The sideways angle in radians that a cake's fan shape (FanShapeDescription) gives this
    /// shot; 0 when no shape applies.
    /// </summary>
    public float FanAngle;

    private float deathStamp;

    private float birthStamp;

    private bool hasCCBubbleFiringBeenDone;

    private float translucentDuration;

    /// <summary>
    /// Apply writes this as one 33 fps frame before now, and Advance writes it as the timestamp of
    /// the previous Advance call. Whichever runs later wins.
    /// </summary>
    private float previousFrameTime;

    /// <summary>
    /// The timestamp recorded at the most recent Advance call. It starts at 0.
    /// </summary>
    private float lastFrameTime;

    private TimedValue timing;

    private TailEffect material;

    private ScaledParticle shape;

    private TailEffect secondaryMaterial;

    private SlimDX.Vector3 position;

    private float speed;

    private float radius;

    /// <summary>
    /// The type of pattern image this particle is using.
    /// </summary>
    private ZalraLix.ParticleTypeEnum particleType;

    /// <summary>
    /// Created once per particle by CreateSetup and refilled by every Apply before the effect uses
    /// it.
    /// </summary>
    private readonly TailEffect.ParticleGroupSetup effectSetup = TailEffect.CreateSetup();

    #endregion

    public SlimEngine.ISceneObject SObj
    {
        get { return this.sceneObject; }
    }

    #region Existing Constructors and Methods.

    public Particle(SlimEngine.ITimer timer, SlimEngine.ComplexMaterial normalMaterial, SlimEngine.ComplexMaterial cameraMaterial,
                    TailEffect startMaterial, TailEffect secondaryMaterial, PooledGeometry<ZalraLix.ParticleVertex> vbd,
                    float birthStamp, float deathStamp, float translucentDuration,
                    ZalraLix.ParticleTypeEnum particleType, ScaledParticle shape,
                    bool hasCCBubbleFiringBeenDone, TimedValue timing)
    {
        this.timing = timing;
        this.SetShape(shape);
        this.SetParticleType(particleType);

        this.timer = timer;
        this.previousFrameTime = 0;
        this.translucentDuration = translucentDuration;

        this.normalMaterial = normalMaterial;
        this.cameraMaterial = cameraMaterial;
        // The radius starts at 11. Within this class it is set only here, because SetRadius is
        // private.
        this.SetRadius(11);

        this.vertexBuffer = vbd;
        this.SetMaterial(startMaterial);
        this.SetSecondaryMaterial(secondaryMaterial);
        this.deathStamp = deathStamp;
        this.birthStamp = birthStamp;
        this.SetParticleType(particleType);
        this.hasCCBubbleFiringBeenDone = hasCCBubbleFiringBeenDone;
        // A null timing is replaced with the default, so IsVisible and Apply can read timing
        // without a null check.
        if (timing == null)
        {
            this.timing = TimedValue.CreateDefault();
        }
    }

    public TailEffect GetMaterial()
    {
        return this.material;
    }

    public void SetMaterial(TailEffect image)
    {
        this.material = image;
    }

    public ScaledParticle Shape()
    {
        return this.shape;
    }

    public void SetShape(ScaledParticle calc)
    {
        this.shape = calc;
    }

    public TailEffect GetSecondaryMaterial()
    {
        return this.secondaryMaterial;
    }

    public void SetSecondaryMaterial(TailEffect image)
    {
        this.secondaryMaterial = image;
    }

    public SlimDX.Vector3 Position
    {
        get { return this.position; }
        set { this.position = value; }
    }

    public float GetSpeed()
    {
        return this.speed;
    }

    public void SetSpeed(float value)
    {
        this.speed = value;
    }

    public int GetUsedVertexCount()
    {
        return this.vertexBuffer.GetGeometry().UsedVertexCount;
    }

    public float Radius
    {
        get { return this.radius; }
    }

    private void SetRadius(float r)
    {
        this.radius = r;
    }

    public ZalraLix.ParticleTypeEnum GetParticleType()
    {
        return this.particleType;
    }

    private void SetParticleType(ZalraLix.ParticleTypeEnum type)
    {
        this.particleType = type;
    }

    #endregion

    public bool IsAlive
    {
        // The particle is alive strictly before deathStamp, so at deathStamp itself it is no
        // longer alive.
        get { return this.timer.FrameTimestamp < this.deathStamp; }
    }

    public void Render(SlimEngine.Renderer r)
    {
        // The check is inclusive, so a frame at exactly birthStamp draws the particle.
        if (this.timer.FrameTimestamp >= this.birthStamp)
        {
            this.sceneObject.Render(r);
        }
    }

    /// <summary>
    /// Used to update shaders to work with this particle.
    /// </summary>
    public void Apply(bool cameraView, TailEffect effect, int activeAgeOffset)
    {
        //assign the materials
        if (cameraView)
        {
            this.sceneObject.Material = this.cameraMaterial;
        }
        else
        {
            this.sceneObject.Material = this.normalMaterial;
        }

        this.sceneObject.Effect = effect;
        this.sceneObject.EffectSetup = this.effectSetup;

        // Uses a fixed step of 1/33 rather than the time measured by Advance. At timestamp 2.0
        // this gives about 1.9697.
        this.previousFrameTime = (float)this.timer.FrameTimestamp - 1.0F / 33.0F; // 33 Fps
        // Fills the setup with the particle type, the current and previous times, the translucent
        // duration, the bubble flag, the timing's duration and the caller's age offset.
        effect.UpdateSetup(this.effectSetup, this.GetParticleType(), (float)this.timer.FrameTimestamp, this.previousFrameTime, this.translucentDuration, this.hasCCBubbleFiringBeenDone, this.timing.GetDuration(), activeAgeOffset);
    }

    internal void Advance()
    {
        // Shifts the last timestamp into previous before reading the timer, so after two calls
        // previousFrameTime holds the first call's timestamp.
        this.previousFrameTime = this.lastFrameTime;
        this.lastFrameTime = (float)this.timer.FrameTimestamp;
    }

    public void Dispose()
    {
        this.vertexBuffer.Dispose();
    }

    public int CompareTo(Particle other)
    {
        // Ordering uses particle type only, so two particles of the same type compare as equal.
        return this.GetParticleType().CompareTo(other.GetParticleType());
    }

    public bool IsVisible()
    {
        // No condition means the particle is visible. Otherwise the delegate is evaluated again on
        // every call.
        return (this.timing.Condition == null)
                || this.timing.Condition();
    }
}
