/*
 * Scene nodes for the firework preview. BurstEffectNode waits for a randomized or context-given
 * delay; on the first update at or past it, the node hands its children's pre-registered particle
 * data to the show and adds an explosion. From then on it updates its children with time measured
 * from the burst. StarsEffectNode fills a particle buffer with one vertex per star, drawing
 * brightness, size, lifetime, mass and start time at random, setting strobe values and passing the
 * vertices through the effect's distribution. Both report an average diameter, the stars taking it
 * from their parent node.
 */
using System.Drawing;
using System.Windows.Forms;
using ZalraLix;
using System.Linq;
using System.Collections.Generic;
using SlimDX.Direct3D9;
using SlimDX;
using System;
using ZalraLix.Choreography_Data_Model;
using ZalraLix.Effects;

internal sealed class BurstEffectNode : Effect2, IDiameterSource
{
  private BurstingCharge BC;
  private bool hasBurst = false;


  /// <summary>
  /// Time from the node's start until the burst, fixed in the constructor.
  /// </summary>
  private float delayNow;
  private float energy;
  /// <summary>
  /// Filled by the parent's GetDiameterRelativeToEnd; stays a zero vector when there is no parent.
  /// </summary>
  private Vector3 bpos;
  private Vector3 srcPos;
  private Matrix dir;
  private UpdateContext cuei;
  private ParamSource pupi;
  /// <summary>
  /// Particle registrations made in CreateEffects and held until the burst passes them to the show;
  /// Dispose releases any still held.
  /// </summary>
  private List<DisposableBag> vops = new List<DisposableBag>();

  public BurstEffectNode(BurstingCharge BC, ParamSource pupi, UpdateContext cuei)
  {
    this.cuei = cuei;
    this.BC = BC;
    SetParent(pupi);

    // A positive deltaTime from the context replaces the charge's delay; otherwise the delay gets
    // a Gaussian factor of mean 1 and sigma 0.05, so for a 2 s delay one sigma is 0.1 s.
    if (cuei.deltaTime > 0f)
      delayNow = cuei.deltaTime;
    else
      delayNow = BC.Delay * SlimEngine.MyRandom.GetGaussianFloat(1, 0.05f); ;

    energy = BC.Energy * SlimEngine.MyRandom.GetGaussianFloat(1, 0.05f);
    if (pupi == null)
    {
      dir = cuei.worldTransform; srcPos = cuei.position;
    }
    else
    {
      // Runs after delayNow is set, because GetDelay reads it to place the burst along the
      // parent's path.
      dir = pupi.GetPositionAndRotationRelativeToEnd(GetDelay());
      srcPos = pupi.GetDiameterRelativeToEnd(GetDelay(), cuei.GetHeightDetermination(), out bpos);
    }
  }

  public float GetDelay()
  {
    return delayNow;
  }

  public float GetEnergy()
  {
    return energy;
  }

  public ParamSource GetParent()
  {
    return pupi;
  }

  private void SetParent(ParamSource pupi)
  {
    this.pupi = pupi;
  }

  public bool IsTriggered()
  {
    return hasBurst;
  }

  public override void CreateEffects(FireworkShow fh)
  {
    base.CreateEffects(fh);
    foreach (var item in Children)
    {
      if (item is IParticleSource)
      {
        var lnk = item as IParticleSource;
        if (lnk.GetParticles() != null)
        {
          // Registered now but not yet added; Update adds these at burst time.
          var burstVisObj = fh.RegisterParticleData(lnk.GetParticles(), srcPos, dir, bpos);
          burstVisObj.Tag = this;
          vops.Add(burstVisObj);
        }

      }
    }
  }

  internal override void Update(FireworkShow fh, UpdateContext args)
  {
    if (args.time >= delayNow)
    {
      if (!hasBurst)
      {
        // How far this frame is past the burst moment, e.g. time 2.3 with delay 2.0 gives 0.3,
        // passed as the start offset for particles and explosion.
        var nowDelayStart = args.time - delayNow;
        hasBurst = true;
        SetVisible(true);
        foreach (var vop in vops)
          fh.AddRegisteredParticleData(vop, nowDelayStart);

        // After clearing, Dispose no longer releases these registrations.
        vops.Clear();

        {
          Vector3 startpos;
          // On the context's last frame the explosion uses the context position instead of this
          // update's position.
          if (cuei.isLastFrame)
            startpos = cuei.position;
          else
            startpos = args.position;

          Color? c;
          if (BC.ChangeColor)
            c = BC.Color.GetSystemColor();
          else
            c = null;

          // The fifth argument is drawn uniformly from 0.04 to 0.06; the boolean arguments come
          // from the frame flags and the charge's sound settings.
          fh.AddExplosion(nowDelayStart, startpos,
            args.worldTransform, energy, SlimEngine.MyRandom.GetFloat(0.04f, 0.06f), args.isFirstFrame && !cuei.isLastFrame,
            BC.Sound == ExplosionEnum.Salut, BC.TestSound, c);
        }
      }

      // Children see time measured from the burst, e.g. 2.3 becomes 0.3 for a 2.0 delay.
      args.time -= delayNow;

      foreach (var item in Children)
      {
        item.Update(fh, args);
      }
    }
  }

  /// <summary>
  /// Releases only registrations not yet handed over at burst time.
  /// </summary>
  public override void Dispose()
  {
    foreach (var vop in vops)
      vop.Dispose();

    vops.Clear();
    base.Dispose();
  }

  public float AverageDiameter()
  {
    return BC.AverageDiameter;
  }

}

sealed class StarsEffectNode : EffectBase, IStarEffect, IDiameterSource
{
  private IDiameterSource diameterSource;

  public StarsEffectNode(Stars fes, Effect2 f)
    : base(fes, f)
  {
    // An eruption casts stars too but has no diameter; the energy comes from either.
    diameterSource = f as IDiameterSource;
    // The render type, colour change and mass fix how the shared particle buffer is created.
    ParticleTypeEnum rt = fes.RenderType;

    { InitParticles(new ParticleData(rt, fes.ColorChanging, new TimedValue(fes.Mass))); }
    GetParticles().SetLifetime(ZalraLix.GlobalSettings.GetInstance().GetSoftnessFactor());

    // One vertex per star, fes.Count in all.
    GetParticles().Vertices = new ParticleVertex[fes.Count];

    {

      int irc = fes.Color.GetRenderingColor();
      int irc2 = fes.Color2.GetRenderingColor();
      var strobeMean = fes.StrobeFreqMean;
      var strobeSigma = fes.StrobeFreqSigma;

      for (var i = 0; i < GetParticles().Vertices.Length; i++)
      {
        // Brightness varies uniformly by ±10 %, size and lifetime are uniform between the effect's
        // limits, mass is Gaussian around fes.Mass with relative sigma 0.14, and illumination time
        // is Gaussian but clamped at 0; all are stored as 16-bit halves.
        GetParticles().Vertices[i] = new ParticleVertex()
        {
          Color = irc,
          Color2 = irc2,
          Brightness = (Half)(float)(fes.Brightness*SlimEngine.MyRandom.GetFloat(0.9f,1.1f)),
          Size = (Half)(float)SlimEngine.MyRandom.GetFloat(fes.MinimumSize, fes.MaximumSize),
          momentOfDeath = (Half)(float)(SlimEngine.MyRandom.GetFloat(fes.MinimumLifetime, fes.MaximumLifetime)),
          Mass = (Half)(float)(fes.Mass * SlimEngine.MyRandom.GetGaussianFloat(1f, 0.14f)),

          momentOfIllumination = (Half)(float)Math.Max(0, SlimEngine.MyRandom.GetGaussianFloat(fes.Birthtime,fes.BirthtimeSigma))
        };
        
        if (fes.Strobe)
        {
          // Synchronous strobing gives every vertex the mean frequency and an offset of pi/2 minus
          // its timeOffset; otherwise each gets a random phase and a Gaussian frequency.
          if (fes.StrobeSynchronous)
          {
            GetParticles().Vertices[i].BlinkOffset = (Half)(float)((Math.PI / 2) - GetParticles().Vertices[i].timeOffset);
            GetParticles().Vertices[i].BlinkFrequency = (Half)(float)strobeMean;
          }
          else
          {
            GetParticles().Vertices[i].BlinkOffset = (Half)(float)SlimEngine.MyRandom.GetRadian();
            GetParticles().Vertices[i].BlinkFrequency = (Half)(float)SlimEngine.MyRandom.GetGaussianFloat(strobeMean, strobeSigma);
          }
        }
        else
        {
          // Non-strobing stars store a frequency of -1.
          GetParticles().Vertices[i].BlinkFrequency = (Half)(-1f);
        }

      }

      if (fes.IsInvisible)
        GetParticles().SetAlive(false);


      // Runs after every vertex is filled; the array goes by ref, so the distribution may replace
      // it.
      fes.Distribution.Process(ref GetParticles().Vertices, FrontCut);

    }
  }

  public float AverageDiameter()
  {
    // Requires a parent implementing IDiameterSource; for any other parent the field is null.
    return diameterSource.AverageDiameter();
  }

  public override void CreateEffects(FireworkShow fh)
  {
    base.CreateEffects(fh);
    SetVisible(true);
  }
}
