/*
 * A modal effect picker built on an effects presenter that wraps the designer's list view. Callers
 * open it through ShowForCue or ShowEffectDialog, which set up the presenter and call ShowDialog.
 * The close-cue button sets an edit flag and cancels. When that flag is set after a Cancel, the
 * effect-editor callback supplies the last opened effect, and the dialog is shown again with it.
 * The edit flag is cleared each time the form is shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using ZalraLix;
using ZalraLix.Choreography_Data_Model;
using ZalraLix.Effects;
using ZalraLix.UI;
using ZalraLix.UI.Effect_Editing;

internal sealed partial class EffectSelector : Form
{
        
	public EffectSelector(IEffectLibrary effectLibrary, LazyThumbnailCache thumbnailCache, Func<OpenEffectEditorReturns> openEffectEditorFunction)
	{
        // Must run first, because the presenter below wraps effectLibrarybrowser1, which is
        // created here.
        InitializeComponent();

        effectLibrarybrowser = new EffectsPanelPresenter(effectLibrarybrowser1, effectLibrary, thumbnailCache);
            
        this.openEffectEditorFunction = openEffectEditorFunction;

        effectLibrarybrowser.AddChanged(dp =>
        {
            // Auto-confirm fires when single-click mode is on and the presenter cannot edit, or
            // when the changed item reports IsActive.
            if ((GlobalSettings.CurrentUserSettings.EffectLibrarySingleClick && !effectLibrarybrowser.CanEdit()) || dp.IsActive)
            {
                if (toggleClose)
                {
                    okButton_Click(this, EventArgs.Empty);
                }
            }
        });

	}

    public EffectIdentifier GetSelectedEffect()
    {
        return effectLibrarybrowser.GetSelectedEffect();
    }
    public IEnumerable<EffectIdentifier> GetSelectedEffects()
    {
        return effectLibrarybrowser.GetSelectedEffects();
    }

    public Override GetOverride() { return effectLibrarybrowser.GetOverride(); }

    /// <summary>
    /// Shows edit effect dialogue without editor UI.
    /// </summary>
    internal DialogResult ShowWithDefaultTag()
    {
        // Opens with no editor and a user filter, clears the selection, and passes a single
        // twostep tag.
        return ShowEffectDialog(L.Loc("Edit"), false, true, new UserEffectFilter(), null, false, true, new Tag[] { new Tag("twostep", "Nie") });
    }

    public DialogResult ShowForCue(string text, ICueWithFirework cue, bool WithEditor, IEffectFilter filter, Choreography chor, EffectIdentifier selectedEffect, bool showCloseCue)
    {
        // A null cue is rejected with ArgumentException rather than ArgumentNullException.
        if (cue == null)
            throw new ArgumentException("cue cannot be null");

        closeCue.Visible = showCloseCue;

        effectLibrarybrowser.LoadCue(cue, WithEditor, false);

        if (selectedEffect != null)
        {
            // A preselected effect also drops any earlier override, so the dialog starts from that
            // effect's defaults.
            effectLibrarybrowser.SetModel(selectedEffect);
            effectLibrarybrowser.ResetOverride();
        }

        var res = showEditEffect(text);

        if (res == DialogResult.OK)
        {
            // On OK, the model changes only if something is selected, but the override is always
            // written back.
            if (effectLibrarybrowser.GetSelectedEffect() != null)
            {
                cue.Model = effectLibrarybrowser.GetSelectedEffect();
            }
            cue.Ovr = effectLibrarybrowser.GetCurrentOverride();
        }

        EffectIdentifier lastOpenedEffectIdentifier = GetLastOpenedEffect();
        if (lastOpenedEffectIdentifier != null)
        {
            // Each close-cue press reopens the dialog for the same cue, preselecting the editor's
            // last effect. This repeats until the dialog closes another way.
            return ShowForCue(text, cue, WithEditor, filter, chor, lastOpenedEffectIdentifier, showCloseCue);
        }
        else
        {
            return res;
        }
    }

    public DialogResult ShowEffectDialog(string text, bool withEditor, bool TagAsTwoStepCue, IEffectFilter filter, Choreography chor, bool showCloseCue, bool resetSelection, IList<Tag> tags)
	{
        if (filter == null)
        {
            // A null filter becomes the pass-through filter, so ApplyFilter always receives one.
            filter = PassThroughEffectFilter.Instance;
        }

        Text = text;

        closeCue.Visible = showCloseCue;

        if (tags != null)
        {
            effectLibrarybrowser.UpdateSectionsFromTags(tags);
        }

        effectLibrarybrowser.ApplyFilter(filter, withEditor);

        if (resetSelection)
        {
            effectLibrarybrowser.ResetSelection();
        }

        if (tags != null)
        {
            // Tags are applied a second time here, after ApplyFilter and ResetSelection have run.
            effectLibrarybrowser.UpdateSectionsFromTags(tags);
        }

        var res = showEditEffect(text);

        EffectIdentifier lastOpenedEffectIdentifier = GetLastOpenedEffect();
        if (lastOpenedEffectIdentifier != null)
        {
            // Unlike ShowForCue, the last opened effect is set before the recursive call, which
            // keeps the same arguments.
            effectLibrarybrowser.SetModel(lastOpenedEffectIdentifier);
            return ShowEffectDialog(text, withEditor, TagAsTwoStepCue, filter, chor, showCloseCue, resetSelection, tags);
        }
        else
        {
            return res;
        }
	}
		
    private EffectIdentifier GetLastOpenedEffect()
    {
        // Returns null unless the last close was a Cancel with the edit flag set, which the
        // close-cue button does.
        if (DialogResult == DialogResult.Cancel && IsEditRequested())
        {
            return GetLastOpenedEffectIdentifier();
        }
        else
        {
            return null;
        }
    }

    private EffectIdentifier GetLastOpenedEffectIdentifier()
    {
        // Calls the editor callback on each lookup and reads only LastOpenedEffectReturn.
        return openEffectEditorFunction().LastOpenedEffectReturn;
    }

    private DialogResult showEditEffect(string text)
    {
        this.Text = text;
        return ShowDialog();
    }

    private void cancelButton_Click(object sender, EventArgs e)
    {
        DialogResult = System.Windows.Forms.DialogResult.Cancel;
    }

    private void okButton_Click(object sender, EventArgs e)
    {
        // Two-step mode needs at least one effect in the multi-selection, and other modes need a
        // single selected effect. If there is none, a message is shown and the dialog stays open.
        if ((!effectLibrarybrowser.View.IsTwoStepTest && GetSelectedEffect() == null)
            || (effectLibrarybrowser.View.IsTwoStepTest && GetSelectedEffects().Count() == 0))
        {
            Dialogs.ShowMessage(ResourceStrings.DecodeString(-412343409), ResourceStrings.DecodeString(-412343378));
            return;
        }
        DialogResult = DialogResult.OK;
        Close();
    }
        

	protected override void OnClosing(CancelEventArgs e)
	{
		base.OnClosing(e);
	}
		
	protected override void OnShown(EventArgs e)
	{
        // Clearing the flag here stops an earlier close-cue press from reopening a later showing.
        SetEditRequested(false);
	    base.OnShown(e);
        effectLibrarybrowser1.SearchBoxFocus();
    }

    public bool IsEditRequested()
    {
        return effectOpened;
    }

    public void SetEditRequested(bool val)
    {
        effectOpened = val;
    }
}
