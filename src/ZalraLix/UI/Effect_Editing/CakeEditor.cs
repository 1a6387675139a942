/*
 * Edits a Cake effect. A CakeListEditor shows the cake's sequence, an AnythingEditor shows its
 * shape, and trackbars are bound to its variance and interval properties. Whenever a child is
 * added to or removed from the cake, updateDropdown rebuilds the list columns, so the "Node"
 * combobox offers the cake's current IEffectRoot children. The Actions combobox works on the
 * checked sequence entries and is disabled while none are checked. Dispose unsubscribes from the
 * cake's events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq.Bridge;

using ZalraLix;
using ZalraLix.Effects;
using ZalraLixShared.UI;

namespace ZalraLix.UI.Effect_Editing
{
	public partial class CakeEditor : UserControl
	{
		private readonly ZalraLix.Effects.Cake cake;

		/// <summary>
		/// Item source of the "Node" combobox column. updateDropdown clears and refills this same
		/// instance instead of replacing it.
		/// </summary>
		BindingList<object> AttachedFirework = new BindingList<object>();

		EffectSelector effectSelector;
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
		internal CakeEditor(ZalraLix.Effects.Cake cake, EffectSelector effectSelector, FireworkEffectLibrary lib)
		{
			this.effectSelector = effectSelector;
			this.lib = lib;
			this.cake = cake;
			// Created before the child events are subscribed, because their handlers call
			// updateDropdown, which uses cakeListEditor.
			cakeListEditor = new CakeListEditor();

			// Register for when code may possibly change which Firework is attached
			cake.DirectChildAdded += cake_DirectChildAdded;
			cake.DirectChildRemoved += cake_DirectChildRemoved;

			InitializeComponent();

			// Init hands the cake to the list editor so that empty interval overrides can show the
			// cake's own interval.
			panelCakeListView.Controls.Add(cakeListEditor);
			cakeListEditor.Dock = DockStyle.Fill;
			cakeListEditor.Init(cake);

			groupBoxDimension.Controls.Add(new AnythingEditor(cake.Shape, string.Empty, false, null) { Dock = DockStyle.Fill });

			trackbarTubes.ChangeBindingTo(cake, "PerShotVariance");
			trackbarSpread.ChangeBindingTo(cake, "IntervalVariance");

			// Populate dropdown of fireworks
			updateDropdown();

			// Configure ActionCombobox
			cboxFireworkChoice.DefaultText = L.Loc("Actions");
			// Clones every checked entry as many times as the user asks. With entries A and B
			// checked and 3 entered, A, B, A, B, A, B are appended in that order.
			cboxFireworkChoice.AddAction(L.Loc("Add to sequence..."), () =>
			{
				using (TrackbarRequestPopup p = new TrackbarRequestPopup(L.Loc("How many should be added?"), null, null, 1, 50, 0, string.Empty))
				if (p.ShowDialog() == System.Windows.Forms.DialogResult.OK && p.IntValue > 0)
				{
					cakeListEditor.SuspendUpdate();
					// The checked entries are read once before the loop, so clones added during
					// the loop are not themselves cloned again.
					List<ZalraLix.Effects.Cake.CakeSequenceEntry> sel = cakeListEditor.GetCheckedItems();
					for (int i = 0; i < p.IntValue; i++)
						foreach (ZalraLix.Effects.Cake.CakeSequenceEntry s in sel)
							cake.Sequence.Add(s.Clone());
					cakeListEditor.ResumeUpdate();
				}
			});
			cboxFireworkChoice.AddAction(L.Loc("Remove from sequence"), removeSelItems);
			cboxFireworkChoice.AddAction(L.Loc("Select all fireworks"), () => { cakeListEditor.CheckAllCheckboxes(); });

			this.cakeListEditor.CheckedItemsChanged += CakeListEditor_CheckedItemsChanged;
			// Sets the initial enabled state, since no change event has fired yet.
			CakeListEditor_CheckedItemsChanged();
		}

		/// <summary>
		/// Deletes selected sequence items
		/// </summary>
		private void removeSelItems()
		{
			cakeListEditor.SuspendUpdate();
			// The loop walks the list returned by GetCheckedItems rather than cake.Sequence
			// itself, and each entry is removed from the sequence.
			foreach (ZalraLix.Effects.Cake.CakeSequenceEntry sel in cakeListEditor.GetCheckedItems())
				cake.Sequence.Remove(sel);
			cakeListEditor.ResumeUpdate();
		}

		private void cake_DirectChildRemoved(MyTreeNode<BaseEffectNode>.ModifiedParams obj)
		{
			updateDropdown();
		}

		private void cake_DirectChildAdded(BaseEffectNode obj)
		{
			updateDropdown();
		}

		/// <summary>
		/// Disables "Actions" if no items are selected
		/// </summary>
		private void CakeListEditor_CheckedItemsChanged()
		{
			List<ZalraLix.Effects.Cake.CakeSequenceEntry> checkedBoxes = cakeListEditor.GetCheckedItems();
			cboxFireworkChoice.Enabled = checkedBoxes.Count > 0;
		}

		/// <summary>
		/// Unregisters outdated eventhandlers
		/// </summary>
		private void unRegister()
		{
			if (cake != null)
			{
				this.cake.DirectChildAdded -= cake_DirectChildAdded;
				this.cake.DirectChildRemoved -= cake_DirectChildRemoved;
			}
		}

		/// <summary>
		/// Rebuilds every column, not just the combobox items, and then rebinds to cake.Sequence.
		/// It runs at construction and after each child change. The column widths add up to 100
		/// (7+14+13+46+20).
		/// </summary>
		private void updateDropdown()
		{
			AttachedFirework.Clear();
			foreach (var effect in cake.GetChildrenByType<IEffectRoot>())
				AttachedFirework.Add(effect);

			cakeListEditor.ClearColumns();
			cakeListEditor.AddUnboundCheckboxColumn(7f);
			cakeListEditor.AddIntBoxColumn("Repetitions", 14f, L.Loc("Add to sequence..."));
			cakeListEditor.AddLabelColumn("No.", 13f);
			cakeListEditor.AddComboboxColumn("Node", AttachedFirework, 46f);
			cakeListEditor.AddTextboxColumn("IntervalOverrideString", L.Loc("Delay before doing the next break (in milliseconds).\nDelay before stopping, if this is the last break."), 20f);
			cakeListEditor.ChangeBindingTo(cake.Sequence);
		}

		CakeListEditor cakeListEditor;

		FireworkEffectLibrary lib;

		/// <summary>
		/// Set on the first size change while the control is visible. Until then the Interval
		/// trackbar has no binding.
		/// </summary>
		private bool intervalBound;

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			if (Visible && !intervalBound)
			{
				intervalBound = true;
				// This runs on the first resize while visible, so the ValueChanged handler is
				// added only once.
				trackbarInterval.ChangeBindingTo(cake, "Interval");

				// Empty interval overrides display a value derived from cake.Interval through
				// ConvertTextboxValue, so every textbox must re-read its text when the interval
				// changes.
				trackbarInterval.ValueChanged += delegate
				{
					cakeListEditor.UpdateAllTextboxes();
				};
			}
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
		}

		/// <summary>
		/// Lets the user pick a firework and attaches a copy of it to the cake
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			if (effectSelector == null)
				throw new ArgumentNullException("effectSelector");
			// The selected firework is looked up in the library. Its first child must be an
			// IEffectRoot that the cake accepts. Otherwise an info message names the rejected
			// node.
			if (effectSelector.ShowEffectDialog("Select firework to attach", true, true, null, null, false, false, null) == DialogResult.OK
				&& effectSelector.GetSelectedEffect() != null)
			{
				if (effectSelector.GetSelectedEffect() == null)
					throw new ArgumentNullException("selectedEffect");

				EffectIdentifier selected = effectSelector.GetSelectedEffect();
				FireworkEffect firework = lib.Find(selected, effectSelector.GetOverride());
				if (firework == null)
					throw new ArgumentNullException("firework");
				BaseEffectNode firstChild = firework.GetFirstChild();
				if (firstChild == null)
					throw new ArgumentNullException("firstChild");
				if (cake == null)
					throw new ArgumentNullException("cake");

				if (cake.AcceptsChild(firstChild) && firstChild is IEffectRoot)
				{
					// The whole firework is cloned, so the cake receives a copy of the node rather
					// than the library's own instance. The copy is then named after the firework's
					// identifier.
					FireworkEffect copy = SerializeHelper.Clone<FireworkEffect>(firework);
					if (copy == null)
						throw new ArgumentNullException("copy");
					BaseEffectNode copiedChild = copy.GetFirstChild();
					if (copiedChild == null)
						throw new ArgumentNullException("copiedChild");
					if (copy.Identifier == null)
						throw new ArgumentNullException("Identifier");
					((IEffectRoot)copiedChild).UserDefinedName = copy.Identifier.Name;
					cake.AddChild(copiedChild);
					return;
				}
				Dialogs.ShowInfo(L.Loc("%1 cannot be attached to a %2.")
					.Replace("%1", firstChild.UIText)
					.Replace("%2", L.Loc("cake")));
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			// Runs whether or not disposing is true, so the cake stops calling this editor's
			// handlers.
			unRegister();
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// List editor for cake sequence entries. It differs from its base only in how interval
	/// textboxes are shown.
	/// </summary>
	public class CakeListEditor : MyListEditor<ZalraLix.Effects.Cake.CakeSequenceEntry>
	{
		private ZalraLix.Effects.Cake cake;

		public CakeListEditor()
		{
		}

		public void Init(ZalraLix.Effects.Cake c)
		{
			cake = c;
		}

		public void UpdateAllTextboxes()
		{
			foreach (var textbox in contents.Controls.OfType<MyTextbox>())
				textbox.UpdateTextFromBinding();
		}

		/// <summary>
		/// An empty override is shown as the cake's interval in milliseconds. For example, an
		/// Interval of 0.25 gives "250ms". Before Init the raw value is returned.
		/// </summary>
		protected override string ConvertTextboxValue(string valueFromData)
		{
			if (cake == null)
				return valueFromData;
			if (valueFromData.IsNullOrEmpty())
				return (cake.Interval * 1000).ToString("0") + "ms";
			return valueFromData;
		}

		/// <summary>
		/// Gray marks a textbox that shows the derived default interval. Black marks one that holds
		/// an explicit override.
		/// </summary>
		protected override void StylizeTextbox(MyTextbox bx)
		{
			string t = bx.GetTextFromBinding();
			if (t.IsNullOrEmpty())
				bx.ForeColor = Color.Gray;
			else
				bx.ForeColor = Color.Black;
		}
	}

	/// <summary>
	/// Fixes MyListView's type arguments to the cake sequence list and entry types. It adds no
	/// behaviour of its own.
	/// </summary>
	public class CakeSequenceListview : MyListView<ZalraLix.Effects.Cake.CakeSequenceList, ZalraLix.Effects.Cake.CakeSequenceEntry>
	{
		public CakeSequenceListview()
		{
		}
	}
}
