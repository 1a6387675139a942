using System;
using SlimDX;

/// <summary>
/// The light a burst (or a glow, or a marker) casts on its surroundings while it lives. It ages
/// with Update: dark until start, rising smoothly over the fade-in, at full strength until the
/// flash ends, then dying away smoothly until end, after which it is empty and is dropped.
/// </summary>
internal class CueItem : LightSource
{
    private readonly Vector3 position;
    private readonly Color4 color;
    private float intensity;
    private float scale = 1f;
    private float age;
    private readonly float end;
    private readonly float start;
    private readonly float fadeIn;
    private readonly float flash;
    private readonly float life;
    private readonly float spread;

    /// <summary>
    /// Times are in seconds from now: start when the light comes on, fadeIn how long it takes to
    /// reach full strength, flash how long after start it stays at full strength, end when it is
    /// out, and life how long the longest lived particle glows (the light never lasts beyond
    /// start + life). spread is how far the particles travel, the light's radius.
    /// </summary>
    public CueItem(Vector3 position, Color4 color, float intensity, float end, float start, float fadeIn, float flash, float life, float spread)
    {
        this.position = position;
        this.color = color;
        this.intensity = intensity;
        this.end = end;
        this.start = start;
        this.fadeIn = Math.Max(0f, fadeIn);
        this.flash = Math.Max(0f, flash);
        this.life = life;
        this.spread = Math.Max(0f, spread);
    }

    /// <summary>
    /// Cubic Hermite curve through value1 at x = 0 and value2 at x = 1, with slopes tangent1 and
    /// tangent2 there; x is clamped to 0..1. Hermite(0.5f, 1, 0, 0, 0) is 0.5.
    /// </summary>
    public static float Hermite(float x, float value1, float value2, float tangent1, float tangent2)
    {
        float t = Math.Max(0f, Math.Min(1f, x));
        float t2 = t * t;
        float t3 = t2 * t;
        return (2f * t3 - 3f * t2 + 1f) * value1 + (-2f * t3 + 3f * t2) * value2
            + (t3 - 2f * t2 + t) * tangent1 + (t3 - t2) * tangent2;
    }

    /// <summary>
    /// The strength at full flash, as set at construction (callers scale it, for example by the
    /// user's light factor).
    /// </summary>
    public float Intensity
    {
        get { return intensity; }
        set { intensity = value; }
    }

    public float AverageIntensity
    {
        get { return GetIntensity(); }
    }

    /// <summary>
    /// Scales the strength, for markers drawn at a fixed size.
    /// </summary>
    public void SetScale(float value)
    {
        scale = value;
    }

    public void Update(float elapsed)
    {
        age += elapsed;
    }

    /// <summary>
    /// The time after which the light is out: end, but no later than start + life when life is
    /// positive.
    /// </summary>
    private float GetEnd()
    {
        return life > 0f ? Math.Min(end, start + life) : end;
    }

    /// <summary>
    /// The strength now, from 0 to Intensity times the scale.
    /// </summary>
    public float GetIntensity()
    {
        float peak = intensity * scale;
        float t = age - start;
        float lightEnd = GetEnd() - start;
        if (t < 0f || t > lightEnd)
        {
            return 0f;
        }
        if (t < fadeIn)
        {
            return peak * Hermite(t / fadeIn, 0f, 1f, 0f, 0f);
        }
        float flashEnd = Math.Max(fadeIn, Math.Min(flash, lightEnd));
        if (t <= flashEnd)
        {
            return peak;
        }
        return peak * Hermite((t - flashEnd) / Math.Max(1e-6f, lightEnd - flashEnd), 1f, 0f, 0f, 0f);
    }

    public bool IsEmpty()
    {
        return age > GetEnd();
    }

    public bool IsExpired()
    {
        return IsEmpty();
    }

    /// <summary>
    /// The colour with the current strength in it.
    /// </summary>
    public Color4 GetColor()
    {
        Color4 c = color * GetIntensity();
        c.Alpha = color.Alpha;
        return c;
    }

    public Color4 GetCenterColor
    {
        get { return GetColor(); }
    }

    public Color4 DirectColor
    {
        get { return GetColor(); }
    }

    public Vector3 GetPosition()
    {
        return position;
    }

    public Vector3 GetOrigin()
    {
        return position;
    }

    public Vector3 GetWorldPosition()
    {
        return position;
    }

    /// <summary>
    /// A light reports its position as its direction, as a light group does.
    /// </summary>
    public Vector3 GetDirection()
    {
        return position;
    }

    /// <summary>
    /// The particles spread out over the first part of the light's life, so the lit sphere grows
    /// to spread by the end of the flash.
    /// </summary>
    public float GetRadius()
    {
        float grow = flash > 0f ? Math.Max(0f, Math.Min(1f, (age - start) / flash)) : 1f;
        return Math.Max(0.1f, spread * grow);
    }

    public float GetRange()
    {
        return GetRadius();
    }

    public BoundingSphere GetBoundingSphere()
    {
        return new BoundingSphere(position, GetRadius());
    }

    public BoundingSphere Bounds
    {
        get { return GetBoundingSphere(); }
    }

    public ZalraLix.Graphics.LightInfoStruct ToLightInfo()
    {
        ZalraLix.Graphics.LightInfoStruct info = new ZalraLix.Graphics.LightInfoStruct();
        info.Position = position;
        info.Color = GetColor();
        return info;
    }
}
