/*
 * Decorates another export cue by keeping a reference to it and answering each overridden member
 * from it on every call, with no cached values. The wrapper therefore always reports the inner
 * cue's current state, and ExploGroup is the only overridden member that can be written.
 */
using SlimEngine.Helper;
using ZalraLix;
using ZalraLix.Choreography_Data_Model;
using ZalraLix.Effects;
using ZalraLix.Export;
using SlimDX;
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;

/// <summary>
/// Forwards every property to the wrapped cue. Subclasses override only what they need to change.
/// </summary>
internal class ExportCueWrapper : ExportCue
{
    /// <summary>
    /// The base constructor receives the inner cue's ExportSettings, so a null inner fails at this
    /// point, before anything is stored.
    /// </summary>
    public ExportCueWrapper(ExportCue inner) : base(inner.ExportSettings)
    {
        this.wrappedCue = inner;
    }

    public override float GlobalStartTime
    {
        get
        {
            return this.wrappedCue.GlobalStartTime;
        }
    }

    public override ChannelAssignment ChannelAsg
    {
        get
        {
            return this.wrappedCue.ChannelAsg;
        }
    }

    public override Cue ParentCue
    {
        get
        {
            return this.wrappedCue.ParentCue;
        }
    }

    public override int NrFireworks
    {
        get
        {
            return this.wrappedCue.NrFireworks;
        }
    }

    public override EffectIdentifier UsedFirework
    {
        get
        {
            return this.wrappedCue.UsedFirework;
        }
    }

    /// <summary>
    /// A null position from the inner cue is passed through unchanged.
    /// </summary>
    public override Vector3? WorldSpacePosition
    {
        get
        {
            return this.wrappedCue.WorldSpacePosition;
        }
    }

    public override float AngleInRad
    {
        get
        {
            return this.wrappedCue.AngleInRad;
        }
    }

    public override Front Front
    {
        get
        {
            return this.wrappedCue.Front;
        }
    }

    public override string ExploGroup
    {
        get
        {
            return this.wrappedCue.ExploGroup;
        }
        // The setter writes through to the wrapped cue, so the change shows in the original as
        // well.
        set
        {
            this.wrappedCue.ExploGroup = value;
        }
    }

    public override Override Override
    {
        get
        {
            return this.wrappedCue.Override;
        }
    }

    public override string ToString()
    {
        // This non-null postcondition rests on the inner cue's ToString, whose text is returned as
        // is.
        Contract.Ensures(Contract.Result<string>() != null);
        string text = this.wrappedCue.ToString();
        return text;
    }

    public override string StepperDescriptionOrEmpty
    {
        get
        {
            return this.wrappedCue.StepperDescriptionOrEmpty;
        }
    }

    public override Range<float> AngleInRad_ForMultiple
    {
        get
        {
            return this.wrappedCue.AngleInRad_ForMultiple;
        }
    }

    /// <summary>
    /// The wrapper makes no copy, so whatever list the inner cue returns is handed out unchanged.
    /// </summary>
    public override IList<Vector3> WorldSpacePositions
    {
        get
        {
            return this.wrappedCue.WorldSpacePositions;
        }
    }

    /// <summary>
    /// This is set once in the constructor, and every override reads through it.
    /// </summary>
    private readonly ExportCue wrappedCue;
}
