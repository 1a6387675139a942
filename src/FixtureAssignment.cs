/*
 * Assigns firing modules and pins (channel numbers) to exported cues. Apply builds export data and
 * fixes cue assignments first. When GetLocked returns true it then shares out module capacity:
 * OnlySpecific modules take unassigned cues on their connected fronts, and leftover cues go to the
 * nearest AnyNearby module that still has free channels. Next it splits the cues per module (or
 * keeps them as one list when isActive is false) and resolves one pin per group through a handler
 * seeded from GetWeight. Finally it reports how many multi-cue groups were given a shared pin. The
 * file also holds a small start-value holder and an interop struct that owns an unmanaged copy of
 * a GUID.
 */
using System;
using System.Collections.Generic;
using System.Linq.Bridge;
using ZalraLix;
using ZalraLix.Choreography_Data_Model;
using SlimDX;
using ZalraLix.Export;
using System.Diagnostics.Contracts;
using System.Runtime.InteropServices;

internal sealed class PinAssigner : ExportStep
{
    /// <summary>
    /// Supplies the lock and active flags, the starting weight, pin handlers, cue grouping and the
    /// type name used in the final message.
    /// </summary>
    private ModuleBase savePlay;

    public PinAssigner(ModuleBase module)
    {
        savePlay = module;
    }

    /// <summary>
    /// Compares squared distances, which keep the same order as real distances without a square
    /// root. Because the test is &lt;=, a tie goes to the later module, so squared distances 4, 1,
    /// 1 pick the third module. Throws when the list is empty or the cue has no world position.
    /// </summary>
    private static FiringSystemModule geoFindClosest(IList<FiringSystemModule> modules, ExportCue cue)
    {
        if (modules.Count == 0)
            throw new InvalidOperationException(ResourceStrings.DecodeString(-412288514));

        Vector3? position = cue.WorldSpacePosition;
        if (!position.HasValue)
            throw new InvalidOperationException(ResourceStrings.DecodeString(-412288626));

        float bestDistance = float.MaxValue;
        FiringSystemModule closest = null;
        foreach (var module in modules)
        {
            float distance = (module.AbsolutePosition - position.Value).LengthSquared();
            if (distance <= bestDistance)
            {
                bestDistance = distance;
                closest = module;
            }
        }
        return closest;
    }

    public void Apply(Choreography choreo, ExportSettings2 errorLog)
    {
        // Output numbers are reset before the export data is built from the choreography.
        choreo.Reset_CueOutputNumber();

        var choreoExp = ExportData.Create(choreo, new ExportDataProcessing(true), choreo.ExportSettings.Mode, ((AdapterHost)choreo).GetAdapter());
        // This value seeds every pin handler created below, once per module list.
        var existing = savePlay.GetWeight(choreoExp);
        foreach (var cue in choreoExp.CuesSorted)
        {
            // Each cue whose assignment is not fixed yet gets FixAssignment before capacities are
            // counted.
            if (!cue.ChannelAsg.IsFixed) cue.ChannelAsg.FixAssignment();
        }

        // With locking on but no modules, a header error is recorded and no module or pin is set.
        if (savePlay.GetLocked() && choreo.Modules.Count == 0)
        {
            errorLog.headers.Add(L.Loc("You have not added any firing modules to this project."));
            errorLog.hasHeader = true;
            return;
        }
        {
            if (savePlay.GetLocked())
            {
                // Maps each module to its free channels. Modules with none are left out, so
                // ContainsKey also means "has room". For example, NrChannels 16 with 10 fixed cues
                // on its address leaves 6.
                var eligibleCuesEachFM = new Dictionary<FiringSystemModule, int>();
                //initialize from those assigned already
                foreach (var fsm in choreo.Modules)
                {
                    var numExisting = choreoExp.CuesSorted.Sum(
                        get => (get.ChannelAsg.IsFixed && get.ChannelAsg.Module.Equals(fsm.Address)) ? 1 : 0
                    );
                    int remaining = fsm.NrChannels - numExisting;
                    if (remaining > 0) eligibleCuesEachFM.Add(fsm, remaining);
                }
                foreach (var fsm in choreo.Modules)
                {
                    Contract.Assert(!fsm.ConnectedFronts.Contains((ZalraLix.Choreography_Data_Model.Front)null));
                    // OnlySpecific modules that have room take, in sorted order, the cues on their
                    // connected fronts that have no module and are not fixed.
                    if (fsm.AssignmentMode == BoxAssignmentModeEnum.OnlySpecific && eligibleCuesEachFM.ContainsKey(fsm))
                    {
                        // ToArray takes a snapshot of the matching cues before their module
                        // addresses are changed.
                        foreach (var cue in choreoExp.CuesSorted.Where(gnp =>
                        { return fsm.ConnectedFronts.Contains(gnp.Front) && !gnp.ChannelAsg.Module.IsAssigned && !gnp.ChannelAsg.IsFixed; }).ToArray())
                        {
                            cue.ChannelAsg.Module = fsm.Address;

                            if (eligibleCuesEachFM.ContainsKey(fsm))
                            {
                                Contract.Assert(eligibleCuesEachFM.ContainsKey(fsm));
                                var eligibleCues = eligibleCuesEachFM;
                                eligibleCues[fsm]--;
                                // When a module reaches zero it is removed and its loop stops, so
                                // later cues on its fronts are left for auto-assignment.
                                if (eligibleCuesEachFM[fsm] <= 0) { eligibleCuesEachFM.Remove(fsm); break; }

                            }
                        }
                    }
                }

                //auto-assign remaining
                foreach (var cue in choreoExp.CuesSorted)
                {
                    if (!cue.ChannelAsg.IsFixed && !cue.ChannelAsg.IsAssigned)
                    {
                        // Candidates are recomputed for each cue because modules drop out of the
                        // map as they fill.
                        var possibleFMs = eligibleCuesEachFM.Keys.Where(a => a.AssignmentMode == BoxAssignmentModeEnum.AnyNearby).ToList();
                        if (possibleFMs.Count == 0)
                        {
                            errorLog.hasHeader = true;
                            errorLog.headers.Add(L.Loc("All centralized firing module firing channels emptied, some cues could not be assigned. " +
                                "To resolve it, assign those cues manually to firing modules using the Capacities dialog, into which FMs those cues are in big number format. Alternatively you could specify the regions of each FM, or change the capacities to have sufficient space."));
                            // The break ends auto-assignment entirely, so this cue and every later
                            // unassigned cue keep no module.
                            break;
                        }
                        if (!cue.WorldSpacePosition.HasValue)
                        {
                            // A cue without a position gets numeric address 50 and uses up no
                            // module's count.
                            cue.ChannelAsg.Module = new ZalraLix.Export.NumericAddress(50);
                        }
                        else
                        {
                            var mod = geoFindClosest(possibleFMs, cue);
                            if (mod == null) throw new InvalidOperationException("Should never happen, no closest found.");
                            cue.ChannelAsg.Module = mod.Address;
                            var eligibleCues = eligibleCuesEachFM;
                            eligibleCues[mod]--;
                            if (eligibleCuesEachFM[mod] <= 0) eligibleCuesEachFM.Remove(mod);
                        }
                    }
                }
            }
        }

        List<List<ExportCue>> cuesByModule;

        // When isActive is true there is one list per module; otherwise all sorted cues form a
        // single list.
        if (savePlay.isActive) cuesByModule = choreoExp.GroupByModuleIntoList(); else
        {
            cuesByModule = new List<List<ExportCue>>();
            cuesByModule.Add(choreoExp.CuesSorted.ToList());
        }

        int count = 0;
        foreach (var cuesOneModuleList in cuesByModule)
        {
            // A new handler per module, each seeded with the same value, so pin resolution starts
            // afresh for every module.
            var mgr = savePlay.CreateHandler(new PinStart(existing));
            var grpers = savePlay.SplitIntoGroups(cuesOneModuleList).ToList();


            // Collects this module's fixed channel assignments, which the pin loop below uses as a
            // lookup.
            Dictionary<ChannelAssignment, bool> lockedChansExist = new Dictionary<ChannelAssignment, bool>();
            foreach (var element in cuesOneModuleList)
            {
                if (element.ChannelAsg.IsFixed)
                {
                    lockedChansExist.AddIfNotExists(element.ChannelAsg.FixedGetFixedOnly(), true);
                }
            }


            foreach (var group in grpers)
            {
                Contract.Assert(group.Any());
                // Only groups with more than one cue are counted for the closing message.
                if (group.Count() > 1) count++;
                {
                    var fixedInGroup = group.Where(gx => gx.ChannelAsg.IsFixed);
                    if (fixedInGroup.Any())
                    {
                        foreach (var cueElement in group)
                        {
                            // The pin of the group's first fixed cue is copied to every cue in the
                            // group, including other fixed cues.
                            cueElement.ChannelAsg.Pin = fixedInGroup.First().ChannelAsg.Pin;
                        }
                    }
                    else
                    {
                        var ea = group.FirstOrDefault();
                        // Asks the handler for a pin for the first cue, repeating while its
                        // assignment is found among the fixed ones. The pin it ends with is then
                        // copied to the rest of the group.
                        do
                        {
                            ea.ChannelAsg.Pin = mgr.ResolveAddress(ea);
                        }
                        while (lockedChansExist.ContainsKey(ea.ChannelAsg));

                        foreach (var cueElement in group)
                        {
                            cueElement.ChannelAsg.Pin = ea.ChannelAsg.Pin;
                        }
                    }
                }
            }
        }
        if (count > 0)
            errorLog.values.Add(L.Loc("There were {0} override groups, receiving same firing channels where originally different assignment stated. Change all to fixed if you want to override this.").Replace("{0}", count.ToString()).Replace("override", savePlay.GetTypeName()));

    }
}

///<summary>The starting value passed to CreateHandler.</summary>
internal sealed class PinStart
{
    /// <summary>
    /// Start value that each pin handler is created with.
    /// </summary>
    public readonly int InitialPin;
    public PinStart(int a)
    {
        InitialPin = a;
    }
}

/// <summary>Struct for storing windows stuff.</summary>
internal struct NativeRegistration : IDisposable
{
    /// <summary>
    /// Filled from Marshal.SizeOf, so it holds the marshalled size of this struct rather than its
    /// managed size.
    /// </summary>
    public uint StructSize;

    [MarshalAs(UnmanagedType.LPTStr)]
    public string Text;
    public IntPtr Reserved;
    /// <summary>
    /// Points to an unmanaged GUID copy allocated by the constructor, or zero when Guid.Empty was
    /// passed. Dispose frees it.
    /// </summary>
    public IntPtr GuidPointer;
    public NativeRegistration(string name, Guid keyList)
    {
        StructSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(typeof(NativeRegistration));
        Text = name;
        if (keyList != Guid.Empty)
        {
            GuidPointer = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(Guid)));
            System.Runtime.InteropServices.Marshal.StructureToPtr(keyList, GuidPointer, true);
        }
        else GuidPointer = IntPtr.Zero;
        Reserved = IntPtr.Zero;
    }

    #region IDisposable Members

    public void Dispose()
    {
        _D(true);
    }

    void _D(bool disposing)
    {
        // Unmanaged memory is released only when a GUID block was allocated.
        if (GuidPointer != IntPtr.Zero)
        {
            System.Runtime.InteropServices.Marshal.DestroyStructure(GuidPointer, typeof(Guid));
            System.Runtime.InteropServices.Marshal.FreeHGlobal(GuidPointer);
        }
    }
    #endregion
}
