using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZalraLix.Effects;

/// <summary>
/// View side of the effects panel. The presenter pushes effects, sections, regroup options and
/// images in, and registers callbacks for user commands.
/// </summary>
internal interface EffectsPanel
{
	void SetSections(ICollection<EffectsPanelPresenter.SectionTagSet> sections);

	void SetEffects(IList<ZalraLix.UI.EffectInUI<EffectIdentifier>> effects);

	void SetOverride(ZalraLix.Override value);

	ZalraLix.Override GetOverride();

	/// <summary>
	/// The effect shown as the current one; null when there is none.
	/// </summary>
	EffectIdentifier Current();

	void SetEffect(EffectIdentifier effect);

	/// <summary>
	/// Selects the effect if the list shows it; false otherwise.
	/// </summary>
	bool TrySelect(EffectIdentifier effect);

	/// <summary>
	/// In multi-select mode, marks exactly these effects.
	/// </summary>
	void Highlight(IList<EffectIdentifier> effects);

	bool IsMultiSelectEnabled();

	void SetMultiSelect(bool enabled);

	/// <summary>
	/// Whether the panel picks the effects of a two-step cue (several at once).
	/// </summary>
	bool IsTwoStepTest { get; }

	void OnEffectSelected(Action<EffectIdentifier> handler);

	/// <summary>
	/// An effect was chosen for good, e.g. by a double click.
	/// </summary>
	void OnEffectActivated(Action handler);

	/// <summary>
	/// The user wants the list rebuilt without changing the selection.
	/// </summary>
	void OnSkipSelect(Action handler);

	void OnOverridden(Action handler);

	/// <summary>
	/// An effect was ticked (true) or unticked (false) in multi-select mode.
	/// </summary>
	void OnEffectModified(Action<EffectIdentifier, bool> handler);

	void OnRegroupChanged(Action handler);

	EffectsPanelPresenter.FilterOption GetSelectedRegroup();

	void SetSelectedRegroup(EffectsPanelPresenter.FilterOption regroup);

	void SetRegroupItems(EffectsPanelPresenter.FilterOption[] regroups);

	Control GetControl();

	void SetEnabled(bool enabled);

	void SetThumbnails(DynamicImageList images);
}
