/*
 * Builds a tourbillon effect as a fixed set of spark particles shed by spinning drivers. The
 * constructor allocates Count times size vertices and lets the distribution place Count driver
 * vertices. It then fills each driver's share with particles placed along its path and thrown
 * sideways in a rotating direction, and finally spawns the child effects at each driver's end
 * point. OnFrameStart plays the whistle once, and OnStop removes the remaining particles.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using ZalraLix;
using ZalraLix.Effects;
using ZalraLix.UI;
using ZalraLix.Export;
using SlimDX;
using SlimEngine;
using Half=SlimDX.Half;

internal sealed class TourbillonParticleEffect:EffectBase
{
    private readonly WhistleTourbillonEtc seek;
    private ParticleVertex[] vertplain;
    private bool usedSfx;
    [SuppressMessage("Microsoft.Reliability","CA2000:Dispose objects before losing scope")]
    public unsafe TourbillonParticleEffect(FireworkShow m,WhistleTourbillonEtc e,Effect2 ini,UpdateContext ci) : base(e,ini) {
        seek=e;
        InitParticles(new ParticleData(ParticleTypeEnum.Sparks,false,new TimedValue(e.Mass)));
        GetParticles().canRender=false;
        GetParticles().IsEnabled=true;
        GetParticles().SetLifetime(GlobalSettings.GetInstance().GetSoftnessFactor());
        // Particles per driver, truncated: DriverLifetime 2 and Density 30 give 60, so 5 drivers
        // need 300 vertices.
        int size=(int)(e.DriverLifetime*e.Density);
        GetParticles().Vertices=new ParticleVertex[e.Count*size];
        for (int i=0;i<GetParticles().Vertices.Length;i++) {
            GetParticles().Vertices[i]=new ParticleVertex {
                Color=BurnColor.Tail.GetRenderingColor(),
                Brightness=(Half)e.Brightness,
                Size=(Half)MyRandom.GetGaussianFloat(e.AverageSize,e.SizeSigma),
                Mass=(Half)(e.Mass*MyRandom.GetGaussianFloat(0.85f,1.15f)),
                momentOfDeath=(Half)(e.SparkLifetime*MyRandom.GetGaussianFloat(0.9f,1.1f))
            };
        }
        // One driver vertex per Count; each one's path supplies the positions and velocities
        // below.
        vertplain=new ParticleVertex[e.Count];
        e.Distribution.Process(ref vertplain,FrontCut);
        int nr=0;
        for (int i=0;i<vertplain.Length;i++) {
            fixed (ParticleVertex* p=&vertplain[i]) {
                int drvc=0;
                // The driver velocity is scaled by a random factor; a vector perpendicular to its
                // direction becomes the base throw direction main.
                var mainOrig=p->Velocity*MyRandom.GetGaussianFloat(1f,0.3f);
                var mopy=mainOrig; mopy.Normalize();
                Vector3 main;
                MyMath.GetPerpendicularVector(ref mopy,out main);
                main*=MyRandom.GetGaussianFloat(1.5f,0.5f);
                float innerVel=MyRandom.GetGaussianFloat(e.RotSpeed,e.RotSpeed/3f);
                float initrot=(float)MyRandom.GetFloat(0,Math.PI*2);
                float initDrvTimeAmount=MyRandom.GetGaussianFloat(e.RadiusFactor,e.RadiusFactor*0.2f);
                float originalMaxTimeOffset=e.DriverLifetime*MyRandom.GetGaussianFloat(1f,0.1f);
                float actualMaxTimeOffset=0;
                // Stops after size particles for this driver or when the shared buffer is full; nr
                // keeps counting across drivers.
                while (drvc < size && nr < GetParticles().Vertices.Length) {
                    //Loop through more particles
                    float globalRot=(float)(nr % e.NrNozzles)/e.NrNozzles*(float)Math.PI*2;
                    fixed (ParticleVertex* tout=&GetParticles().Vertices[nr]) {
                        // Random emission time along the driver's path; the negative timeOffset
                        // below stores it on the particle.
                        float removeTime=(MyRandom.GetFloat(0,originalMaxTimeOffset*MyRandom.GetGaussianFloat(0.8f,0.1f)));
                        {
                            float velf=innerVel*removeTime;
                            float initrotWithGlobalRot=velf+initrot+globalRot;
                            tout->timeOffset=(Half)(-removeTime);
                            tout->BlinkFrequency=(Half)(-1f);
                            // Overrides the mass set when the buffer was filled.
                            tout->Mass=(Half)(e.Mass*MyRandom.GetFloat(0.8,1.2));
                            ParticleMovementDescription.GetPosition(out tout->Position,p,removeTime);
                            Vector3 dirJump;
                            MyRandom.GetVector3WithinRadius(0,e.RandomVelocity,out dirJump);
                            // Rotating main about Z by the driver spin at that time plus the start
                            // phase and the nozzle angle, then adding a random jitter, gives the
                            // throw direction.
                            var finalVelocity=Vector3.TransformCoordinate(main,Matrix.RotationZ(initrotWithGlobalRot))+dirJump;
                            tout->Velocity=finalVelocity*12f;
                            drvc++;
                            nr++;
                        }
                    }
                }
                // Children start where the driver's path is at originalMaxTimeOffset.
                actualMaxTimeOffset=originalMaxTimeOffset;
                { //Explosion effect jump
                    Vector3 pos;
                    ParticleMovementDescription.GetPosition(out pos,p,actualMaxTimeOffset);
                    Vector3 vel;
                    ParticleMovementDescription.GetVelocity(out vel,p,actualMaxTimeOffset);
                    // The shared context ci is overwritten for every child of every driver, so
                    // each burst starts from that driver's end position and velocity as a
                    // last-frame update; 5 drivers and 2 child nodes create 10 children.
                    foreach (BaseEffectNode a in e.Children) {
                        ci.position=pos;
                        ci.velocity=vel;
                        ci.isFirstFrame=false;
                        ci.deltaTime=actualMaxTimeOffset;
                        ci.isLastFrame=true;
                        BurstEffectNode pe=Effect2.Create(m,a,this,ci,null) as BurstEffectNode;
                        AddChild(pe);
                    }
                }
            }
        }
    }
    internal override void OnFrameStart(FireworkShow m,UpdateContext ci) {
        if (!usedSfx) {
            // Set before the checks, so the whistle is tried only on the first frame, even if no
            // sound engine exists.
            usedSfx=true;
            if (seek.WhistleSound) {
                if (m.GetSoundEngine()!=null) {
                    // Passes the driver lifetime, the current position, 0.3 and Count/15 clamped
                    // to 0.22–0.9: Count 6 gives 0.4, Count 30 gives 0.9.
                    m.GetSoundEngine().PlayWhistle(seek.DriverLifetime,ci.position,0.3f,MyMath.Clamp(seek.Count/15f,0.22f,0.9f));
                }
            }
        }
        base.OnFrameStart(m,ci);
    }
    public override void OnStop(FireworkShow m) {
        // After the base stop handling, the particles still left are removed.
        base.OnStop(m);
        RemoveOldParticles(true);
    }
}
