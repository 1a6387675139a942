/*
 * Lets the user pick a burn color, either from a fixed list drawn as color swatches or as a custom
 * RGB color from a color dialog, and can write the choice to a property of a bound object.
 * ChangeDataBindingTo attaches the binding and loads its current value. SetColor is where every
 * choice is stored, sent to the binding and shown on the checkbox. A Latch stops the write-back
 * while a value is loaded from the binding. The reactToCustomCheck flag keeps checkbox changes
 * made in code from opening the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ZalraLixShared;
using ZalraLix.Effects;

namespace ZalraLix.UI
{
	public class BurnColorSelector : UserControl
	{
		BurnColor selectedColor;
		public BurnColor SelectedColor { get { return selectedColor; } }

		public event Action SelectedColorChangedByUser;

		private IContainer components;
		private ColorDialog colorDialog;
		private ListBox colorList;
		private CheckBox customCheckBox;

		private bool reactToCustomCheck = true;
		/// <summary>
		/// Setting Checked raises CheckedChanged, so the guard flag is cleared first; otherwise the
		/// handler would open the dialog. A custom color tints the checkbox with that color, and
		/// any other color restores the control's background.
		/// </summary>
		private void SetColor(BurnColor color)
		{
			selectedColor = color; reactToCustomCheck = false;
			// While ChangeDataBindingTo holds a latch token, the color came from the binding
			// itself, so it is not written back.
			if (bindingLatch.IsFree && dataBinding != null) dataBinding.SetValue(SelectedColor);
			colorList.Update();
			customCheckBox.Checked = color.IsCustom;
			if (color.IsCustom)
				customCheckBox.BackColor = color.GetSystemColor();
			else
				customCheckBox.BackColor = this.BackColor;
			reactToCustomCheck = true;
		}

		IList<BurnColor> possibleColors;
		MyDataBinding<BurnColor> dataBinding;
		readonly Latch bindingLatch = new Latch();
		public void ChangeDataBindingTo(object obj, string property)
		{
			if (obj != null)
			{
				dataBinding = new MyDataBinding<BurnColor>(property, obj);
				// Setting the index can run colorList_SelectedIndexChanged. The next line then
				// stores the bound value directly, under the latch.
				colorList.SelectedIndex = possibleColors.IndexOf(dataBinding.GetValue<BurnColor>());
				using (bindingLatch.GetToken()) SetColor(dataBinding.GetValue<BurnColor>());
				// Opens the dialog at the current color.
				colorDialog.Color = SelectedColor.GetSystemColor();
			}
			else
				dataBinding = null;
		}

		public BurnColorSelector()
		{
			possibleColors = BurnColor.PossibleColors;
			InitializeComponent();
			// List items are added in the order of possibleColors, so a list index can be used
			// directly as an index into possibleColors, as DrawItem and SelectedIndexChanged do.
			foreach (var item in possibleColors) colorList.Items.Add(item);
			if (colorList != null)
				if (colorList.Items.Count > 0) colorList.SelectedIndex = 0;
			// Restores the dialog's custom palette saved in the user settings (see
			// customCheckBox_CheckedChanged), but only when a non-empty array exists.
			if (GlobalSettings.CurrentUserSettings != null)
				if (GlobalSettings.CurrentUserSettings.CustomBurnColorsInDialog != null)
					if (GlobalSettings.CurrentUserSettings.CustomBurnColorsInDialog.Length > 0)
						colorDialog.CustomColors = GlobalSettings.CurrentUserSettings.CustomBurnColorsInDialog;
		}

		private static Pen selectionPen = new Pen(Color.Black, 3);

		/// <summary>
		/// Fills each item's bounds with its color and draws a 3-pixel black frame around the
		/// selected item; in the ComboBoxEdit state the current SelectedColor is drawn instead.
		/// </summary>
		private void colorList_DrawItem(object sender, DrawItemEventArgs e)
		{
			Color color;
			if (e.State == DrawItemState.ComboBoxEdit)
				color = SelectedColor.GetSystemColor();
			else
				color = possibleColors[e.Index].GetSystemColor();
			using (var brush = new SolidBrush(color))
				e.Graphics.FillRectangle(brush, e.Bounds);
			if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
				e.Graphics.DrawRectangle(selectionPen, e.Bounds);
		}

		private void colorList_SelectedIndexChanged(object sender, EventArgs e)
		{
			// An index of -1 means nothing is selected, and the stored color is kept.
			if (colorList.SelectedIndex != -1)
				SetColor(possibleColors[colorList.SelectedIndex]);
			colorList.Update();
			SelectedColorChangedByUser.Fire();
		}

		private void customCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (reactToCustomCheck)
			{
				if (colorDialog.ShowDialog() == DialogResult.OK)
				{
					SetColor(new BurnColor(BurnColor.ColorEnum.Custom) { CustomR = colorDialog.Color.R, CustomG = colorDialog.Color.G, CustomB = colorDialog.Color.B });
					GlobalSettings.CurrentUserSettings.CustomBurnColorsInDialog = colorDialog.CustomColors;
					SelectedColorChangedByUser.Fire();
				}
				// A click that would leave the box unchecked, for example a cancelled dialog while
				// a custom color was set, is undone with the guard cleared so the dialog does not
				// reopen.
				if (!customCheckBox.Checked)
				{
					reactToCustomCheck = false;
					customCheckBox.Checked = true;
					reactToCustomCheck = true;
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(BurnColorSelector));
			this.colorDialog = new ColorDialog();
			this.colorList = new ListBox();
			this.customCheckBox = new CheckBox();
			this.SuspendLayout();
			this.colorDialog.AnyColor = true;
			this.colorDialog.FullOpen = true;
			this.colorDialog.SolidColorOnly = true;
			resources.ApplyResources(this.colorList, ResourceStrings.DecodeString(-412347627));
			this.colorList.DrawMode = DrawMode.OwnerDrawFixed;
			this.colorList.FormattingEnabled = true;
			this.colorList.Name = ResourceStrings.DecodeString(-412347627);
			this.colorList.DrawItem += this.colorList_DrawItem;
			this.colorList.SelectedIndexChanged += this.colorList_SelectedIndexChanged;
			resources.ApplyResources(this.customCheckBox, ResourceStrings.DecodeString(-412347609));
			this.customCheckBox.Name = ResourceStrings.DecodeString(-412347609);
			this.customCheckBox.UseVisualStyleBackColor = true;
			this.customCheckBox.CheckedChanged += this.customCheckBox_CheckedChanged;
			resources.ApplyResources(this, ResourceStrings.DecodeString(-412291851));
			this.AutoScaleMode = AutoScaleMode.None;
			this.Controls.Add(this.customCheckBox);
			this.Controls.Add(this.colorList);
			this.Name = ResourceStrings.DecodeString(-412347443);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
		public sealed class GenericUIAttribute : Attribute, ForAnyObjectAttribute, ZalraLix.UI.GenericUIAttribute
		{
			[System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Reliability", "CA2000:Dispose objects before losing scope",
   Justification = "Transfer of Ownership")]
			public Control CreateEditor(CreateControlParams param)
			{
				// Refuses properties whose type cannot hold a BurnColor.
				if (!param.prop.PropertyType.IsAssignableFrom(typeof(BurnColor)))
					GenericUIAttributeUtils.ThrowCannotUseHere(this, param);
				var bcs = new BurnColorSelector();
				// The caller takes ownership of the returned control.
				bcs.ChangeDataBindingTo(param.obj, param.prop.Name);
				return bcs;
			}
		}
	}
}
