using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZalraLix.Effects;

/// <summary>
/// View side of the effects panel. The presenter pushes effects, order, slots and images in, and
/// registers callbacks for user commands.
/// </summary>
internal interface EffectsPanel
{
	void AddEffects(ICollection<EffectsPanelPresenter.SectionTagSet> sections);

	void SetEffectList(IList<ZalraLix.UI.EffectInUI<EffectIdentifier>> effects);

	void ClearEffects();

	void SetOverride(ZalraLix.Override value);

	ZalraLix.Override GetOverride();

	void InsertEffect(EffectIdentifier effect, int index);

	EffectIdentifier GetSelectedEffect();

	void RemoveEffect(EffectIdentifier effect);

	IEnumerable<EffectIdentifier> GetEffects();

	/// <summary>
	/// The Reversed variants walk the list from the end. The WithState variants also pass a bool
	/// per effect.
	/// </summary>
	void ForEachEffect(Action<EffectIdentifier> action);

	void ForEachEffectReversed(Action<EffectIdentifier> action);

	void ForEachEffectWithState(Action<EffectIdentifier, bool> action);

	void ForEachEffectWithStateReversed(Action<EffectIdentifier, bool> action);

	void RegisterPlayHandler(Action handler);

	void RegisterStopHandler(Action handler);

	void RegisterResetHandler(Action handler);

	void RegisterPauseHandler(Action handler);

	void RegisterResumeHandler(Action handler);

	void RegisterRefreshHandler(Action handler);

	void RegisterSaveHandler(Action handler);

	void RegisterCloseHandler(Action handler);

	EffectsPanelPresenter.FilterOption GetSelectedSlot();

	void SetSelectedSlot(EffectsPanelPresenter.FilterOption slot);

	Control GetPanel();

	void SetLocked(bool locked);

	bool HasEffect(EffectIdentifier effect);

	/// <summary>
	/// The dirty flag is set and read through the view, so saving can check it.
	/// </summary>
	bool IsDirty();

	void SetDirty(bool dirty);

	void SetImageList(DynamicImageList images);

	void SetEffectOrder(IList<EffectIdentifier> order);

	void SetSlots(EffectsPanelPresenter.FilterOption[] slots);
}
