using System;
using System.Collections.Generic;
using ZalraLix;
using SlimDX;

namespace ZalraLix.UI
{
    /// <summary>
    /// Contract for the effect library screen: tag filter, effect list with thumbnails, selection
    /// and an override value, with events reporting each change.
    /// </summary>
    public interface IEffectLibraryView
    {
        void SetTagFilterOptions(Effects.TagCollection tags);
        void SetSelectedFilter(String filter);
        
        /// <summary>
        /// Whether or not the current effect is something in this list
        /// </summary>
        bool EffectCurrentlyInList(Effects.EffectIdentifier model);
        void SetItems(IList<EffectInUI<Effects.EffectIdentifier>> visibleEffects);
        void Rebuild();

        void SetOverrideBinding(Override overrideValue);
        Override GetOverride();

        /// <summary>
        /// Windows Forms control that hosts this view.
        /// </summary>
        System.Windows.Forms.Control Control { get; }

        Effects.EffectIdentifier SelectedEffect { get; set; }

        void SetOverrideEnabled(bool enabled);

        event Action<Effects.EffectIdentifier> EffectSelected;
        /// <summary>
        /// Carries no effect identifier, unlike EffectSelected.
        /// </summary>
        event Action EffectSelectedWithDoubleClick;

        event Action<string> FilterChanged;
        event Action OverrideChanged;

        /// <summary>
        /// Ask the the UI to refresh with this data
        /// </summary>
        void UpdateThumbnail(Effects.EffectIdentifier effectIdentifier, System.Drawing.Bitmap bmp);
    }
}
