/*
 * Shows a list of tag values from one tag category and uses the chosen entry to filter firework
 * effects. Init fills the list with a first entry that filters nothing, followed by each tag value
 * in that category. Any selection change raises FilterChanged, and callers then pass their effects
 * through Filter to keep those carrying the selected tag. The list has no entries until Init runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

using ZalraLix.Effects;
using SlimDX.Direct3D9;
using SlimDX;

namespace ZalraLix.UI.Effect_Editing {
	public class TagFilterEditor : UserControl {
		private System.ComponentModel.IContainer components;
		private StringListBox listEditor;

		public TagFilterEditor() {
			InitializeComponent();
		}

		/// <summary>
		/// Private backing delegate behind the public FilterChanged accessors; it is null while no
		/// handler is attached.
		/// </summary>
		private event Action filterChanged;
		public event Action FilterChanged {
			add { filterChanged += value; }
			remove { filterChanged -= value; }
		}

		public String SelectedFilter {
			get { return listEditor.SelectedValue; }
		}

		/// <summary>
		/// Items are appended to whatever the list already holds, so the first entry comes first
		/// only if the list starts empty.
		/// </summary>
		public void Init(TagCollection allAvailableTags) {
			TagCollection all = allAvailableTags.GetCategory(ResourceStrings.DecodeString(-412290069));

			listEditor.AddItem(ResourceStrings.DecodeString(-412341516));

			foreach (Tag t in all.InternalList)
				listEditor.AddItem(t.Value);
		}

		/// <summary>
		/// Handlers get no arguments; they read SelectedFilter or call Filter to learn the new
		/// choice.
		/// </summary>
		private void listEditor_SelectedIndexChanged(object sender, EventArgs e) {
			if (filterChanged != null) filterChanged();
		}

		internal void SetSelectedFilter(String v) {
			listEditor.SelectedValue = v;
		}

		/// <summary>
		/// The effects that carry the selected tag; all of them while the first entry is selected.
		/// </summary>
		public IList<FireworkEffect> Filter(IList<FireworkEffect> effects) {
			string filter = SelectedFilter;
			// With nothing selected, or with the first entry selected, the caller's own list
			// instance comes back unchanged.
			if (filter == null || filter == ResourceStrings.DecodeString(-412341516))
				return effects;
			// Matches against the same category that Init read its values from, and builds a new
			// list.
			return effects.Where(e => e.GetAutoTags().Contains(ResourceStrings.DecodeString(-412290069), filter)).ToList();
		}

		/// <summary>
		/// Selects the first entry, which filters nothing.
		/// </summary>
		public void Reset() {
			SetSelectedFilter(ResourceStrings.DecodeString(-412341516));
		}

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			listEditor = new StringListBox();
			SuspendLayout();

			listEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			listEditor.FormattingEnabled = true;
			listEditor.Location = new System.Drawing.Point(0, 0);
			listEditor.Name = ResourceStrings.DecodeString(-412341622);
			listEditor.SelectedValue = null;
			listEditor.Size = new System.Drawing.Size(216, 160);
			listEditor.TabIndex = 1;
			listEditor.SelectedIndexChanged += new System.EventHandler(listEditor_SelectedIndexChanged);

			AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			Controls.Add(listEditor);
			Name = ResourceStrings.DecodeString(-412341608);
			Size = new System.Drawing.Size(216, 161);
			ResumeLayout(false);
		}
	}
}
