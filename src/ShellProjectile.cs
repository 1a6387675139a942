/*
 * Moves and draws one shell or sub-shell billboard. Create decides how it travels. With an active
 * lift charge, it is launched at the shell's launch velocity times a random factor. With a
 * non-zero start velocity, it is launched at that velocity transformed by the spawn transform.
 * Otherwise it rests at the spawn point. Update adds the lift-charge burst on its first call,
 * steps the trajectory each frame, and writes position, velocity and orientation back into the
 * shared update context.
 */
using System;
using System.Linq.Bridge;

internal sealed class ShellProjectile : ParamSource
{
    #region Existing Fields and Properties.

    private ZalraLix.Effects.Shell shell;

    /// <summary>
    /// Set on the first Update call, so the lift burst is added only once.
    /// </summary>
    private bool launched;

    #endregion

    private SlimDX.Vector3 restPosition;

    private SlimDX.Matrix restOrientation = SlimDX.Matrix.Identity;

    /// <summary>
    /// A random rotation when the shell moves, otherwise the spawn transform. GetTransform returns
    /// it for ell of 0.001 or more.
    /// </summary>
    private SlimDX.Matrix burstRotation = SlimDX.Matrix.Identity;

    private BallisticSimulator trajectory;

    private SlimEngine.Billboard billboard;

    private SlimDX.Matrix scaling;

    private SlimDX.Vector3 launchVelocity;

    private SlimDX.Vector3 launchPosition;

    private SlimDX.Matrix launchOrientation;

    private ShellProjectile(FireworkShow show, ZalraLix.Effects.Shell s, UpdateContext k)
        : base(false)
    {
        this.shell = s;
        if (s.Appearance == ZalraLix.Effects.Shell.AppearanceEnum.Shell)
        {
            this.billboard = show.GetRenderer().billboardTextures.GetShellBillboard();
        }
        else if (s.Appearance == ZalraLix.Effects.Shell.AppearanceEnum.SubShell)
        {
            this.billboard = show.GetRenderer().billboardTextures.GetSubShellBillboard();
        }
        else
        {
            throw new System.NotSupportedException();
        }

        // The billboard size grows with diameter: 0.5 gives 2, 1.0 gives 3 and 2.0 gives 5. Update
        // later replaces this scaling with the scaling field.
        var num = 2.0F + ((s.Diameter - 0.5F) * 2.0F);
        this.billboard.Scaling = SlimDX.Matrix.Scaling(num, num, num);
        // UsesLiftCharge can run here because shell is already set, and it reads only the shell's
        // children and HasLiftCharge.
        if (this.UsesLiftCharge() || s.StartVelocity != SlimDX.Vector3.Zero)
        {
            this.burstRotation = RandomRotation.CreateRandomRotation();
        }
        else
        {
            this.burstRotation = k.worldTransform;
        }

        this.launchPosition = k.position;
        this.launchOrientation = k.worldTransform;
    }

    public ZalraLix.Effects.Shell GetShell()
    {
        return this.shell;
    }

    private bool UsesLiftCharge()
    {
        // Finds the longest delay among the BurstingCharge children. If there is at least one such
        // child and the longest delay is under 0.001, no lift is used: delays 0 and 0.0005 give
        // false, while delays 0 and 2 fall through to HasLiftCharge. With no bursting charges,
        // HasLiftCharge alone decides.
        var num = 0f;
        var flag = false;
        foreach (ZalraLix.Effects.BurstingCharge charge in
            this.shell.GetChildrenByType<ZalraLix.Effects.BurstingCharge>())
        {
            num = System.Math.Max(num, charge.Delay);
            flag = true;
        }

        if (flag && num < 0.001f)
        {
            return false;
        }

        return this.shell.HasLiftCharge;
    }

    public static ShellProjectile Create(FireworkShow show, ZalraLix.Effects.Shell s, UpdateContext k)
    {
        var shellGfxData = new ShellProjectile(show, s, k);
        if (shellGfxData.UsesLiftCharge())
        {
            // Scales the launch velocity by a random factor from GetGaussianFloat(1, 0.08), so
            // launches of the same shell differ.
            shellGfxData.launchVelocity = s.GetLaunchVelocity(k.worldTransform) * SlimEngine.MyRandom.GetGaussianFloat(1f, 0.08f);
            // CreateHeightTracker reads launchVelocity, so the velocity must be assigned before
            // this call.
            shellGfxData.trajectory = shellGfxData.CreateHeightTracker(k.GetHeightDetermination());
            shellGfxData.SetResting(false);
        }
        else if (s.StartVelocity != SlimDX.Vector3.Zero)
        {
            // StartVelocity is transformed by the spawn's world transform before it is used as the
            // launch velocity.
            shellGfxData.launchVelocity = SlimDX.Vector3.TransformCoordinate(
                s.StartVelocity, k.worldTransform);
            shellGfxData.trajectory =
                shellGfxData.CreateHeightTracker(
                    k.GetHeightDetermination());
            shellGfxData.SetResting(false);
        }
        else
        {
            shellGfxData.SetResting(true);
            shellGfxData.trajectory = null;
            // A resting shell has no trajectory and keeps the spawn position and orientation.
            shellGfxData.restPosition = k.position;
            shellGfxData.restOrientation = k.worldTransform;
        }

        if (!shellGfxData.IsResting())
        {
            // When IsResting returns false, the burst rotation is added on top of the rest orientation.
            shellGfxData.restOrientation *= shellGfxData.burstRotation;
        }

        // The diameter scaling that Update applies to the billboard, replacing the size set in the
        // constructor.
        shellGfxData.scaling = SlimDX.Matrix.Scaling(s.Diameter,
                                                     s.Diameter,
                                                     s.Diameter);
        return shellGfxData;
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    public override BallisticSimulator CreateHeightTracker(ZalraLix.IHeightDetermination ptowr)
    {
        return new GroundedTrajectory(this.launchPosition,
                                      this.launchVelocity,
                                      this.shell.Mass,
                                      this.shell.ReferenceArea,
                                      ptowr);
    }

    public override float GetHeight()
    {
        // A shell with a burst child keeps the base height. Otherwise GetTailLengthFactor decides.
        var num = base.GetHeight();
        var f = this.Children;
        // Only the immediate Children collection is searched for a BurstEffectNode.
        if (
            f.Any(
                child => (child is BurstEffectNode)))
        {
            return num;
        }
        else
        {
            return FireworkShow.GetTailLengthFactor(this);
        }
    }

    internal override void Update(FireworkShow show, UpdateContext k)
    {
        SlimDX.Matrix rotation = SlimDX.Matrix.Identity;
        SlimDX.Vector3 position = SlimDX.Vector3.Zero;
        // Taken from the context at the start of every Update, before the trajectory writes its
        // own position back into k.
        this.launchPosition = k.position;
        // Once IsDone is true, only the billboard step below runs, with an identity rotation and a
        // zero position.
        if (!this.IsDone())
        {
            if (!this.launched)
            {
                this.launched = true;
                if (this.UsesLiftCharge())
                {
                    // The burst point is the local up vector (0, 1, 0) transformed by
                    // worldTransform, with k.position added on top.
                    SlimDX.Vector3 launchPoint =
                        SlimDX.Vector3.TransformCoordinate(new SlimDX.Vector3(0,
                                                                              1,
                                                                              0),
                                                           k.worldTransform) + k.position;
                    show.AddShellBurst(launchPoint, k.worldTransform,
                             this.shell.LaunchEnergy);
                }
            }

            if (this.trajectory != null)
            {
                this.trajectory.Update(show.GetFrameTime());
                position = this.trajectory.CurrentPosition;
                // Only full shells turn with the trajectory. Sub-shell billboards keep an identity
                // rotation.
                if (this.shell.Appearance == ZalraLix.Effects.Shell.AppearanceEnum.Shell)
                {
                    rotation = this.trajectory.RotationMatrix;
                }
                else
                {
                    rotation = SlimDX.Matrix.Identity;
                }

                // Writes the flight position and velocity into k so that later readers of the
                // context see the shell's current state.
                k.position = this.trajectory.CurrentPosition;
                k.velocity = this.trajectory.CurrentVelocity;
            }
            else
            {
                position = this.restPosition;
                rotation = this.restOrientation;
            }

            // k's orientation becomes restOrientation, with the trajectory's rotation multiplied
            // after it when a trajectory exists.
            k.worldTransform = this.restOrientation;
            if (this.trajectory != null)
            {
                k.worldTransform = k.worldTransform * this.trajectory.RotationMatrix;
            }
        }

        this.billboard.Scaling = this.scaling;
        this.UpdateAndDrawBillboard(show, k, this.billboard, position, rotation, this.trajectory, 40f);
    }

    internal override SlimDX.Matrix GetTransform(float ell)
    {
        // Below 0.001 this returns the launch orientation, and from then on the burst rotation: 0
        // gives launchOrientation, and 0.5 gives burstRotation.
        if (ell < 0.001)
        {
            return this.launchOrientation;
        }
        else
        {
            return this.burstRotation;
        }
    }
}
