using System;
using System.Globalization;
using SlimDX;
using ZalraLix;

/// <summary>
/// How a particle moves: it starts at its position with its velocity, gravity pulls it down and
/// the air slows it in proportion to its speed, less so the heavier it is. The same closed form is
/// computed here on the CPU and handed to the particle shader as code, so particles drawn by the
/// GPU are where the CPU expects them.
/// </summary>
internal static class ParticleMovementDescription
{
    /// <summary>
    /// Acceleration of gravity, units per second squared.
    /// </summary>
    public const float Gravity = 9.81f;

    /// <summary>
    /// Air drag: the slowing rate per second is Drag / mass, so a star of mass 0.3 loses 1/e of
    /// its speed relative to the falling speed in 0.75 s.
    /// </summary>
    public const float Drag = 0.4f;

    /// <summary>
    /// Lighter particles than this are moved as if they had this mass, so the drag stays finite.
    /// </summary>
    public const float MinimumMass = 0.01f;

    /// <summary>
    /// With k = Drag / mass and g the gravity vector, the position at time t is
    /// p0 + (v0 - g/k)(1 - e^(-kt))/k + (g/k)t: the velocity starts at v0 and tends to the falling
    /// speed g/k. Times before 0 give the start position.
    /// </summary>
    public static unsafe void GetPosition(out Vector3 position, ParticleVertex* particle, float time)
    {
        float t = Math.Max(0f, time);
        float k = Drag / Math.Max(MinimumMass, (float)particle->Mass);
        float reach = (1f - (float)Math.Exp(-k * t)) / k;
        Vector3 fall = new Vector3(0f, -Gravity / k, 0f);
        position = particle->Position + (particle->Velocity - fall) * reach + fall * t;
    }

    /// <summary>
    /// The particle's velocity at time t: v0 at 0, tending to the falling speed g/k.
    /// </summary>
    public static unsafe void GetVelocity(out Vector3 velocity, ParticleVertex* particle, float time)
    {
        float t = Math.Max(0f, time);
        float k = Drag / Math.Max(MinimumMass, (float)particle->Mass);
        Vector3 fall = new Vector3(0f, -Gravity / k, 0f);
        velocity = (particle->Velocity - fall) * (float)Math.Exp(-k * t) + fall;
    }

    /// <summary>
    /// The same movement as HLSL that assigns the position to target. It reads startPosition,
    /// startVelocity, mass and localTime from the shader's main function.
    /// </summary>
    public static string GetVSCode(string target)
    {
        return string.Format(CultureInfo.InvariantCulture,
            @"{{
        float moveTime = max(0, localTime);
        float k = {0} / max({1}, mass);
        float reach = (1 - exp(-k * moveTime)) / k;
        float3 fall = float3(0, -{2} / k, 0);
        {3} = float4(startPosition.xyz + (startVelocity.xyz - fall) * reach + fall * moveTime, 1);
    }}", Drag, MinimumMass, Gravity, target);
    }
}
