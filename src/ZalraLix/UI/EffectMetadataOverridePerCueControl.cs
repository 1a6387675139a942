/*
 * Builds an editor that decides, key by key, which metadata values a cue overrides. It collects
 * every key from the user's metadata preferences, the effect's original metadata and the cue's
 * existing overrides, and gives each key a checkbox and a text box. Ticking a box adds the key to
 * `Value.Overrides` and unticking removes it; either way the matching text box is then enabled or
 * disabled. Typing writes the text straight into `Value.Overrides`, so the passed-in override
 * object is changed in place. The nested `Attribute` lets the generic UI build this control from a
 * property and its property bag.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZalraLix.Effects;
using ZalraLix.UI.GenericUI;

namespace ZalraLix.UI
{
    public class EffectMetadataOverridePerCueControl : UserControl
    {
        readonly MetadataOverridePerCue Value;
        readonly Metadata OriginalEffectMetadata;
        readonly StackPanel panel;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        public EffectMetadataOverridePerCueControl(MetadataOverridePerCue ovr, Metadata originalEffectMetadata)
        {
            Value = ovr;
            OriginalEffectMetadata = originalEffectMetadata;
            InitializeComponent();
            AutoSize = true;
            panel = new StackPanel();

            // Keys come from three sources, and `Distinct` below gives one row per key. For
            // example, preferences {A,B}, original {B,C} and overrides {C} give rows A, B and C,
            // each once.
            var allKeys = from ov in GlobalSettings.CurrentUserSettings.MetadataPrefs.Pieces.Concat(OriginalEffectMetadata.Pieces).Concat(ovr.Overrides.Pieces)
                         select ov.Key;
            foreach (var lbl in allKeys.Distinct())
            {
                CheckBox cb;
                // The key is stored in `Tag` so the shared handlers can recover which key a
                // control belongs to.
                TextBox tb = new TextBox
                {
                    Text = ovr.GetEffectiveMetadataValue(lbl, originalEffectMetadata),
                    Tag = lbl,
                };
                panel.Controls.Add
                (
                    cb = new CheckBox
                    {
                        Text = L.Loc("Override ") + lbl,
                        Tag = lbl,
                        Checked = ovr.IsOverridden(lbl),
                    }
                );
                panel.Controls.Add(tb);
                // Runs after the checkbox is created, so the box starts disabled unless the key is
                // already overridden.
                SetEnabled(tb);
                tb.TextChanged += (a,b) =>
                {
                    var box = (TextBox)a;
                    Value.Overrides.Set((string)box.Tag, box.Text, true);
                };
                // This is assigned before `CheckedChanged` is attached, so it does not trigger
                // `Add` or `Remove`.
                cb.Checked = ovr.IsOverridden(lbl);
                cb.CheckedChanged += (a,b) =>
                {
                    var cba = (CheckBox)a;
                    if (cba.Checked)
                        Value.Overrides.Add((string)cba.Tag);
                    else
                        Value.Overrides.Remove((string)cba.Tag);
                    // `Tag` is compared as `object`, by reference; it matches because the checkbox
                    // and text box of a row share the same `lbl` instance. Each row adds exactly
                    // one text box, so `First` finds it.
                    SetEnabled(panel.Controls.OfType<TextBox>().Where(x=>x.Tag == cba.Tag).First());
                };
            }

            // Sized once, after all rows are added.
            panel.SetOptimalVerticalHeight();
            AutoSize = true;
            Controls.Add(panel);
            panel.Location = Point.Empty;
        }

        /// <summary>
        /// The text box is editable exactly when `Value` reports its key as overridden, so this
        /// must run after every change to the override set.
        /// </summary>
        private void SetEnabled(TextBox txt)
        {
            txt.Enabled = Value.IsOverridden((string)txt.Tag);
        }

        public sealed class Attribute : System.Attribute, ForAnyObjectAttribute, GenericUIAttribute
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
            public Control CreateEditor(CreateControlParams param)
            {
                // The property bag must carry the original metadata under
                // `"#originalEffectMetadata"`.
                var result = new EffectMetadataOverridePerCueControl
                    ((MetadataOverridePerCue)param.prop.GetValue(param.obj, null),
                     (Metadata)param.propertyBag["#originalEffectMetadata"]);
                result.AutoSize = true;
                return result;
            }
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            CleanUp();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        private void CleanUp()
        {
        }
    }
}
