/*
 * Holds a list of cues and notifies registered handlers when its membership changes. The
 * BindingList raises ListChanged for every edit; Sorted forwards only structural changes, and it
 * ignores them while the mute latch is held. SetCues holds the latch so a bulk replace raises a
 * single notification. Handlers are combined into one delegate with a compare-and-swap loop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Collections;
using ZalraLix;
using ZalraLix.Export;
using ZalraLix.Effects;
using ZalraLixShared.GenericUI;
using SlimEngine;
using SlimDX;
using ZalraLix.Choreography_Data_Model;
using System.Diagnostics.Contracts;

sealed class CueList : IEnumerable<Cue> {
    Action src = null;
    public readonly BindingList<Cue> Cues = new BindingList<Cue>();

    private readonly ZalraLixShared.Latch mute = new ZalraLixShared.Latch();

    public CueList() {
        Cues.ListChanged += Sorted;
    }

    /// <summary>
    /// Combines the handler into a copy of the current delegate and publishes it only if src has
    /// not changed since it was read; otherwise it retries with the newer value, so concurrent adds
    /// or removes are not lost.
    /// </summary>
    public void AddChangedHandler(Action a) {
        Action src1;
        Action action = src;
        do {
            src1 = action;
            Action action2 = (Action)Delegate.Combine(src1, a);
            action = System.Threading.Interlocked.CompareExchange(ref src, action2, src1);
        } while (action != src1);
    }
    public void RemoveChangedHandler(Action a) {
        Action src1;
        Action action = src;
        do {
            src1 = action;
            Action action2 = (Action)Delegate.Remove(src1, a);
            action = System.Threading.Interlocked.CompareExchange(ref src, action2, src1);
        } while (action != src1);
    }

    /// <summary>
    /// Plain assignment, without the compare-and-swap loop used by the add and remove methods.
    /// </summary>
    internal void ClearChangedHandlers() { src = null; }

    public Cue First() {
        if (Cues.Count == 0) return null;
        return Cues[0];
    }

    public Cue Single() {
        if (Cues.Count == 1) return Cues[0];
        return null;
    }

    /// <summary>
    /// ItemChanged events, which report edits inside a cue, never fire; adds, removes and resets
    /// fire once per event unless muted.
    /// </summary>
    void Sorted(object obj, ListChangedEventArgs e) {
        if (!mute.IsFree) return;
        if (e.ListChangedType != ListChangedType.ItemChanged) Fire();
    }

    void Fire() {
        ExtensionMethodsShared.Fire(src);
    }

    static bool NotNull(Cue a) { return a != null; }

    internal void SetCues(IEnumerable<Cue> cues) {
        Contract.Requires(Contract.ForAll(cues, NotNull));
        // While the token is held, Sorted skips the clear and the per-item add events, and one
        // Fire follows.
        using (mute.GetToken()) {
            Cues.Clear();
            Cues.AddRange(cues);
        }
        Fire();
    }

    internal void SetCue(Cue cue) {
        if (cue == null) SetCues(new Cue[] { });
        else SetCues(new Cue[] { cue });
    }

    public IEnumerator<Cue> GetEnumerator() {
        var item = Cues.GetEnumerator();
        Contract.Assert(item != null);
        return item;
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        var item = Cues.GetEnumerator();
        Contract.Assert(item != null);
        return item;
    }

    internal void RemoveCue(Cue cue) {
        Cues.Remove(cue);
    }

    /// <summary>
    /// Duplicates are ignored, so a cue appears at most once.
    /// </summary>
    internal void AddCue(Cue cue) {
        if (!Cues.Contains(cue)) Cues.Add(cue);
    }

    internal void ToggleCue(Cue cue) {
        if (Cues.Contains(cue)) RemoveCue(cue);
        else AddCue(cue);
    }

    internal void Reset() {
        SetCues(new Cue[] { });
    }

    /// <summary>
    /// Returns null when no cue implements ICueWithFirework, the cue itself when exactly one does,
    /// and an adapter wrapping the list when there are more; e.g. three cues with two matching give
    /// an adapter over those two.
    /// </summary>
    internal ZalraLix.Choreography_Data_Model.ICueWithFirework GetFireworkCues() {
        List<ZalraLix.Choreography_Data_Model.ICueWithFirework> l = Cues.OfType<ZalraLix.Choreography_Data_Model.ICueWithFirework>().ToList();
        if (l.Count == 0) return null;
        if (l.Count == 1) return l[0];
        return new ZalraLix.UI.CueCommandGroup.CueWithFireworkAdapter(l);
    }
}
