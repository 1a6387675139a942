/*
 * Wraps the CstLight shader and uploads its light data in batches. The constructor compiles the
 * shader with macros for either 25 lights with world-texture mapping or 3 lights without, then
 * looks up its parameters. SetLights must be called before Draw, which for the LightOnSpot and
 * LightBeam techniques draws once per batch of lights and otherwise defers to the base effect. The
 * static helpers compute the same 0.7-scaled distance falloff on the CPU.
 */
using System;
using System.Collections.Generic;
using SlimDX.Direct3D9;
using ZalraLix;
using ZalraLix.Graphics;
using SlimEngine;
using SlimDX;

internal sealed class MultiLightEffect:EffectFromMemoryShader
{
    private bool multiLight;
    private IList<LightSource> lightSources;
    private ShaderParameter<LightInfoStruct> cst;
    private ShaderParameter<int> count;
    private ShaderParameter<float> expPower;
    public readonly ShaderParameter<Vector3> EyePosition;
    public readonly ShaderParameter<Color4> AmbientColor;
    public readonly ShaderParameter<Matrix> ViewProjection;
    public readonly ShaderParameter<Color4> TintColor;
    private static string file=Constants.EffectFiles.Misc;
    /// <summary>
    /// MAX_LIGHT_COUNT here must agree with GetLightCount, which sizes the arrays uploaded to cst.
    /// </summary>
    public MultiLightEffect(MyDevice dev,bool multi):base(dev,file,"CstLight",
    new[]{new Macro{Name="MAX_LIGHT_COUNT",Definition= multi ? 25.ToString() : 3.ToString()},  new Macro{Name="MAPPING",Definition= multi ? "WORLDTEX" : "NOTHING"}, new Macro{Name="MAX_LIGHT_STRUCT_COUNT",Definition=multi ? 25.ToString() : 0.ToString()}, new Macro{Name="USE_LIGHT_STRUCT_ARRAY",Definition=multi ? "k" : "MAX_LIGHT_COUNT"},   new Macro{Name="PODEST",Definition=0.ToString()}}){
        multiLight=multi;
        cst=GetParameter<LightInfoStruct>("cst");
        count=GetParameter<int>("k");
        expPower=GetParameter<float>("expPower");
        ViewProjection=GetParameter<Matrix>("world");
        EyePosition=GetParameter<Vector3>("lightP");
        AmbientColor=GetParameter<Color4>("col");
        TintColor=GetParameter<Color4>("lightCol");
        SetAttenuation(0.03f);
    }
    public int GetLightCount() {
        return multiLight ? 25 : 3;
    }
    public void BindTexture(DXTexture wtex,DXTexture htex) {
        SetTexture("tex",wtex);
    }
    internal void SetLights(IList<LightSource> lightInfos) {
        lightSources=lightInfos;
    }
    public override void Draw (Renderer r, System.Action<PassInfo> drawAction, IShaderSetup ss) {
        int maxLights=GetLightCount();
        if (currentTechnique.Name=="LightOnSpot" || currentTechnique.Name=="LightBeam") {
            // Lights are drawn in batches of maxLights, and with no lights Math.Max still gives
            // one batch of default entries. Example with 3 per batch and 7 lights: starts 0, 3 and
            // 6; batch 0 opens pass 0, batch 3 switches to pass 1, and batch 6 stays in pass 1.
            for (int multLightStart=0;multLightStart<Math.Max(1,lightSources.Count);multLightStart+=maxLights) {
                if (multLightStart==0) {
                    BeginPass(0);
                }
                if (multLightStart==maxLights) {
                    EndPass();
                    BeginPass(1);
                }
                LightInfoStruct[] lis=new LightInfoStruct[maxLights];
                // Fills at most maxLights entries; slots past the last light stay default.
                for (int i=0;i<maxLights;i++) {
                    if (multLightStart+i >= lightSources.Count) {
                        break;
                    }
                    lis[i]=lightSources[multLightStart+i].ToLightInfo();
                    // Same 0.7 scaling as ComputeLightColor.
                    lis[i].Color*=0.7f;
                }
                cst.Set(lis);
                // The count is always the batch size, not the number of filled slots, so the
                // shader also reads the default entries of a short last batch.
                count.Set(maxLights);
                CommitChanges();
                drawAction(default(PassInfo));
            }
            EndPass();
        } else {
            base.Draw(r, drawAction, ss);
        }
    }
    internal void SetAttenuation(float expvalue) {
        expPower.Set(expvalue);
    }
    internal static float ComputeFalloff(float dist) {
        // Clamping to 1 caps the falloff at 1: distance 4 gives 0.25, distance 0.5 gives 1.
        if (dist<1f) {
            dist=1f;
        }
        return 1/dist;
    }
    internal static float ComputeDistanceFalloff(Vector3 p1,Vector3 p2) {
        return ComputeFalloff(Math.Max(1f,(p1-p2).Length()));
    }
    internal static Color4 ComputeLightColor(Vector3 pos,Vector3 lPos,Color4 c) {
        // Example: at distance 2, each color component is multiplied by 0.5*0.7 = 0.35.
        return ComputeDistanceFalloff(pos,lPos)*0.7f*c;
    }
    internal static float ComputeMaxIntensity(Vector3 pos,Vector3 lPos,Color4 c) {
        return ComputeLightColor(pos,lPos,c).MaxColorComponent();
    }
}
