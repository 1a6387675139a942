/*
 * Asks the user to pick an effect for the current choreography through an effect dialog and
 * returns that choice. SetChoreography must be called before Execute.
 */
using System;
using System.Windows.Forms;
using ZalraLix;
using ZalraLixShared;

internal sealed class ChoreographyEditCommand : ICommandWithResult<EffectChoice> {
    private EffectSelector effectSelector;
    private Choreography choreography;

    public ChoreographyEditCommand(EffectSelector effectSelector) {
        this.effectSelector = effectSelector;
    }

    public Choreography GetChoreography() {
        return choreography;
    }

    public void SetChoreography(Choreography value) {
        choreography = value;
    }

    public EffectChoice Execute() {
        if (GetChoreography() == null) {
            throw new InvalidOperationException("No choreography has been set.");
        }
        // The dialog is configured from the choreography's Spec, including whether overrides are
        // allowed. Any result other than OK makes Execute return null, which callers must treat as
        // cancellation.
        if (effectSelector.ShowEffectDialog(L.Loc("Select effect"), GetChoreography().Spec.AllowOverride, true, GetChoreography().Spec, GetChoreography(), true, false, null) == DialogResult.OK) {
            return new EffectChoice(effectSelector.GetSelectedEffect(), effectSelector.GetOverride());
        }
        return null;
    }

    internal void OnLayoutChanged(MainLayoutManager.LayoutChangedArgs args) {
    }
}
