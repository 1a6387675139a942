/*
 * Lets the user edit the set of keys in a MetadataPreferences as plain text, one key per line.
 * SetValue keeps the preferences object and fills the text box with its keys; WritebackValue later
 * rebuilds Pieces from the lines, so SetValue must run first. Values are neither shown nor kept:
 * after write-back each key holds a new StringMetadataValue.
 */
namespace ZalraLix.UI
{
    using ZalraLix.Effects;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Linq.Bridge;
    using System.Windows.Forms;

    public class MetadataPrefsEditor : UserControl
    {
        private MetadataPreferences preferences;
        private IContainer components;
        private TextBox textBox1;
        /// <summary>
        /// Key projection shared by every instance, created on the first SetValue call and reused
        /// after that.
        /// </summary>
        private static Func<KeyValuePair<string, MetadataValue>, string> keySelector;

        public MetadataPrefsEditor()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        public void SetValue(MetadataPreferences prefs)
        {
            this.preferences = prefs;
            TextBox textBox = this.textBox1;
            global::SerializableDictionary<string, MetadataValue> pieces = prefs.Pieces;
            Func<KeyValuePair<string, MetadataValue>, string> selector;
            if (keySelector == null)
            {
                selector = GetKey;
                keySelector = GetKey;
            }
            else
            {
                selector = keySelector;
            }
            // Lines follow the order in which Pieces enumerates its entries.
            textBox.Lines = pieces.Select<KeyValuePair<string, MetadataValue>, string>(selector).ToArray<string>();
        }

        public void WritebackValue()
        {
            // Clearing first drops every key whose line the user deleted.
            this.preferences.Pieces.Clear();
            // A repeated line becomes a single key, since a dictionary key can appear only once; an
            // empty line is still added as a key.
            foreach (string line in this.textBox1.Lines)
            {
                this.preferences.Pieces[line] = new StringMetadataValue();
            }
        }

        private static string GetKey(KeyValuePair<string, MetadataValue> piece)
        {
            return piece.Key;
        }

        private void InitializeComponent()
        {
            this.textBox1 = new TextBox();
            base.SuspendLayout();
            this.textBox1.AcceptsReturn = true;
            this.textBox1.AcceptsTab = true;
            this.textBox1.Dock = DockStyle.Fill;
            this.textBox1.Location = new Point(0, 0);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ScrollBars = ScrollBars.Vertical;
            this.textBox1.Size = new Size(150, 150);
            this.textBox1.TabIndex = 0;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.textBox1);
            base.Name = "MetadataPrefsEditor";
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
