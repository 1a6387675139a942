using SlimDX.Direct3D9;
using SlimEngine;

/// <summary>
/// The effect the sky is drawn with, the background image as well as the skybox faces: the
/// texture of the material, dimmed or brightened by the environment's background brightness.
/// </summary>
internal sealed class BackgroundEffectFactory : EffectFromMemoryShader
{
    private const string Source = @"
float4x4 WorldViewProjection : WVP;
float Brightness = 1;
sampler2D BackgroundSampler : register(s0);

struct VS_OUTPUT
{
    float4 Position : POSITION0;
    float2 Tex : TEXCOORD0;
};

VS_OUTPUT VS(float4 position : POSITION0, float2 tex : TEXCOORD0)
{
    VS_OUTPUT output;
    output.Position = mul(position, WorldViewProjection);
    output.Tex = tex;
    return output;
}

float4 PS(float2 tex : TEXCOORD0) : COLOR0
{
    float4 color = tex2D(BackgroundSampler, tex);
    return float4(color.rgb * Brightness, color.a);
}

technique Background
{
    pass p0
    {
        ZWriteEnable = false;
        VertexShader = compile vs_2_0 VS();
        PixelShader = compile ps_2_0 PS();
    }
}
";

    private readonly ShaderParameter<float> brightness;

    public BackgroundEffectFactory(MyDevice device)
        : base(device, Source, "Background", new Macro[0])
    {
        brightness = GetParameter<float>("Brightness");
    }

    /// <summary>
    /// 1 draws the sky as it is, less dims it.
    /// </summary>
    public void SetBrightness(float value)
    {
        brightness.Set(value);
    }
}
