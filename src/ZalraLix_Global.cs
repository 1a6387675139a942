/*
 * Declares two locked ModuleBase rules and a bundle of view settings. Both rules reject a
 * choreography that fails CheckHasModules before deferring to base validation, and both report
 * order 24. The first rule also installs a shared snapping effect as its default context.
 * ViewSettings gathers cues, fronts, view states and display switches, and replaces missing
 * collections with empty ones.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ZalraLix;
using ZalraLix.Choreography_Data_Model;
using ZalraLix.Export;
using ZalraLix.UI;

sealed class DefaultChoreographyRule : ModuleBase
{
    public DefaultChoreographyRule()
    {
        defaultContext = DefaultEffect;
        SetLocked(true);
    }

    /// <summary>
    /// Static and shared: every DefaultChoreographyRule uses this same SnapQuantizer built with
    /// 0.05.
    /// </summary>
    public static readonly IEffect DefaultEffect = new SnapQuantizer(0.05);

    /// <summary>
    /// CheckHasModules runs first, so base validation is skipped when it fails.
    /// </summary>
    internal override bool ValidateChoreography(ZalraLix.Choreography choreo)
    {
        if (!CheckHasModules(choreo))
        {
            return false;
        }

        return base.ValidateChoreography(choreo);
    }

    public override int GetOrder() => 24;
}

sealed class PyrosureExportRule : ModuleBase
{
    public PyrosureExportRule()
    {
        SetLocked(true);
    }

    internal override bool ValidateChoreography(ZalraLix.Choreography choreo)
    {
        if (!CheckHasModules(choreo))
        {
            return false;
        }

        return base.ValidateChoreography(choreo);
    }

    internal override AddressResolverBase CreateHandler(PinStart pin)
    {
        return base.CreateHandler(pin);
    }

    /// <summary>
    /// Returns 0 for any export data.
    /// </summary>
    internal override int GetWeight(ExportData d)
    {
        return 0;
    }

    public override int GetOrder() => 24;

    /// <summary>
    /// Creates a new converter on every call.
    /// </summary>
    public override ChannelAssignmentConverter CreateChannelConverter() => new PyrosureChannelAssignmentConverter();
}

sealed class ViewSettings
{
    public readonly CollectionViewstate<FiringSystemModule> ModuleViewState;
    public readonly bool ShowCoordSystem;
    public readonly bool ShowLabels;
    public readonly bool ShowSelection;
    public readonly Cue3DCollection Cues;
    public readonly IList<Front> Fronts;
    public readonly FrontCollectionViewstate FrontViewState;
    public readonly FrameContext2 heightProvider;
    /// <summary>
    /// IsDirty is separate; GetDirtyFlag and SetDirtyFlag touch only dirtyFlag.
    /// </summary>
    public bool IsDirty;
    bool dirtyFlag;
    public string Caption = string.Empty;

    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters",
        MessageId = "showCoordSystem")]
    public ViewSettings(Cue3DCollection cues, IList<Front> fronts, bool showAxes, bool showSelection,
        bool showLabels, FrontCollectionViewstate frontSelected,
        CollectionViewstate<FiringSystemModule> showFiringSystemModuleLabels,
        IList<FiringSystemModule> firingSystemModules, IHeightDetermination flatterrainImpl,
        bool showCoordSystem, string caption)
    {
        // Null fronts, cues and module lists become empty collections, so Fronts and Cues are
        // never null after construction.
        if (fronts == null)
        {
            fronts = new List<Front>();
        }

        if (cues == null)
        {
            cues = new Cue3DCollection();
        }

        if (firingSystemModules == null)
        {
            firingSystemModules = new List<FiringSystemModule>();
        }

        Caption = caption;
        heightProvider = new FrameContext2(flatterrainImpl);
        ModuleViewState = showFiringSystemModuleLabels;
        ShowLabels = showLabels;
        Cues = cues;
        Fronts = fronts;
        // ShowCoordSystem comes from showAxes.
        ShowCoordSystem = showAxes;
        FrontViewState = frontSelected;
        ShowSelection = showSelection;
        SetDirtyFlag(false);
    }

    /// <summary>
    /// Shared default with empty collections, all switches off and zero-height terrain; its null
    /// module list becomes empty in the constructor. As one shared object, changes to its IsDirty
    /// or Caption are seen by every user.
    /// </summary>
    public static ViewSettings Empty =
        new ViewSettings(new Cue3DCollection(), new List<Front>(), false, false, false,
            new FrontCollectionViewstate(), new CollectionViewstate<FiringSystemModule>(), null,
            FixedHeightTerrain.ZeroHeight, false, string.Empty);

    public bool GetDirtyFlag()
    {
        return dirtyFlag;
    }

    public void SetDirtyFlag(bool value)
    {
        dirtyFlag = value;
    }
}
