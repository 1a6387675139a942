/*
 * Base for export and channel modules, holding selected and locked flags and default behaviour
 * that subclasses override: handler creation, cue weight, cue grouping, channel conversion and
 * choreography validation. CreateForPlugin takes the plugin's first constraint name, or "DICOMV3"
 * when there is none, and CreateByName maps that name to a concrete module. SplitIntoGroups relies
 * on IsSameGroup, which by default puts every cue in a group of its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZalraLix;
using ZalraLix.Export;
using ZalraLix.Plugins;
using MiscUtil.Collections;

internal abstract class ModuleBase
{
    public bool isExclusive;
    public bool requiresMusicCheck;
    private bool selected;
    private bool locked;

    public abstract int GetOrder();

    public IEffect defaultContext = new IdentityEffect();
    public bool isActive = true;

    public ModuleBase()
    {
        this.SetSelected(false);
        this.SetLocked(false);
    }

    public bool GetSelected()
    {
        return this.selected;
    }

    public void SetSelected(bool value)
    {
        this.selected = value;
    }

    public bool GetLocked()
    {
        return this.locked;
    }

    public void SetLocked(bool value)
    {
        this.locked = value;
    }

    /// <summary>
    /// Returns null rather than an empty sequence, so callers must check before enumerating.
    /// </summary>
    public virtual IEnumerable<ModuleSpecification> GetModuleSpecifications()
    {
        return null;
    }

    internal virtual AddressResolverBase CreateHandler(PinStart pinStart)
    {
        return new BasicDataCue(pinStart);
    }

    /// <summary>
    /// Every cue weighs the same unless a subclass overrides this.
    /// </summary>
    internal virtual int GetWeight(ZalraLix.Export.ExportData data)
    {
        return 1;
    }

    /// <summary>
    /// Names must match exactly, since a string switch compares ordinally. Several names share one
    /// module, the empty string acts like "DICOMV3", and "Thierry G" falls through to the "Thierry
    /// GRPM" case. Any other name, null included, reaches the throw below.
    /// </summary>
    internal static ModuleBase CreateByName(string name)
    {
        switch (name)
        {
            case "DICOMV3":
            case "":
                return new DefaultOptions();

            case "VAK":
                return new SettingsModule();

            case "GoOne 3D":
                return new GoOne3DExportModule();

            case "SEFI":
                return new SefiExportModule();

            case "DICOM 3.2":
                return new PinSlatSettings();

            case "BluBox":
            case "Pyro N Go":
                return new PyrosureExportRule();

            case "Christmas Concerto":
            case "Wireless":
                return new ChristmasConcertoExportModule();

            case "LuisiXPlatform":
                return new LuisiXPlatformExportModule();

            case "NLDV3":
                return new CapacityProvider();

            case "Fireworks TCP":
                return new ChoreographyFilterBox();

            case "Desco SEFI":
                return new DefaultChoreographyRule();

            case "Thierry G":

            case "Thierry GRPM":
                return new ModuleSpecificationCatalog();
            
            case "Livefire":
                return new MinimumCueSpacingConstraint();
                
            case "Litaliano":
                return new LitalianoExportModule();

            case "Wav Playback":
                return new FixedSizeEffectGroup();
        }

        throw new NotImplementedException("Channel assignment not yet implemented for " + name);
    }

    protected bool CheckHasModules(Choreography choreo)
    {
        // An empty module list shows a localized warning and fails the check.
        if (choreo.Modules.Count == 0)
        {
            Dialogs.ShowWarning(L.Loc("AddModules!"), null);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns false only when a music check is required, no MusicCue is found among all elements
    /// and the user picks Cancel; in every other case it returns true.
    /// </summary>
    internal virtual bool ValidateChoreography(Choreography choreo_in)
    {
        const bool field_OK = true;
        bool OK = field_OK;

        if (this.requiresMusicCheck)
        {
            bool has_music;
            List<Cue> cuelist = new List<Cue>();
            // Collects every element of the choreography, then keeps only the music cues.
            choreo_in.GetAllElements(cuelist);
            List<ZalraLix.MusicCue> musiclist = System.Linq.Enumerable.ToList(System.Linq.Enumerable.OfType<ZalraLix.MusicCue>(cuelist));
            has_music = musiclist.Count > 0;

            // The warning appears when no music is present; Cancel aborts validation, OK
            // continues.
            if (!has_music)
            {
                const string msg = "No music selected.. Not strictly required for simulation or data export, but hey...";
                if (MessageBox.Show( msg, "Music Notice", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                    return false;
            }
        }

        return OK;
    }

    /// <summary>
    /// With this default no two cues share a group.
    /// </summary>
    internal virtual bool IsSameGroup(ExportCue current, ExportCue groupStart) //a=current
    {
        return false;
    }

    internal virtual string GetTypeName()
    {
        return "dat";
    }

    /// <summary>
    /// Each cue is compared with the first cue of the current group, not with the one before it. If
    /// IsSameGroup(B, A) is true and IsSameGroup(C, A) is false, cues A, B, C give [[A, B], [C]],
    /// and C then starts the next comparison. An empty list yields a single empty group.
    /// </summary>
    internal IList<IList<ExportCue>> SplitIntoGroups(List<ExportCue> cues)
    {
        var list = new List<List<ExportCue>>();
        list.Add(new List<ExportCue>());

        ExportCue groupStart = Enumerable.FirstOrDefault(cues);

        foreach (var entry in cues.ToSmartEnumerable())
        {
            // The first cue always joins the initial group, since groupStart is already that cue.
            if (entry.IsFirst || this.IsSameGroup(entry.Value, groupStart))
            {
                list.Last().Add(entry.Value);
            }
            else
            {
                list.Add(new List<ExportCue> { entry.Value });
                groupStart = entry.Value;
            }
        }

        // Each inner list is cast to IList so the result matches the return type.
        return list.Cast<IList<ExportCue>>().ToList();
    }

    public virtual ChannelAssignmentConverter CreateChannelConverter()
    {
        return new DefaultChannelAssignmentConverter();
    }

    internal static ModuleBase CreateForPlugin(DataExportPlugin plugin)
    {
        string pluginRequiredExportName = String.Empty;

        // Only the first constraint is used; a plugin with none gets the module for "DICOMV3".
        if (plugin.GetAvailableConstraints().Count > 0)
            pluginRequiredExportName = plugin.GetAvailableConstraints()[0];
        else
            pluginRequiredExportName = "DICOMV3";

        return CreateByName(pluginRequiredExportName);
    }
}
