/*
 * A text box that parses its text as a T through the provider U and writes each in-range value to
 * a property of a bound object. Every text change is parsed. A value outside Minimum..Maximum
 * shows a message instead of being stored. Text that does not parse is ignored.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZalraLixShared;
using System.Diagnostics.CodeAnalysis;

namespace ZalraLix.UI
{
	public abstract class ConvertedTextbox<T, U> : TextBox
		where T : struct, IComparable
		where U : GenericNumberProvider<T>, new()
	{
		ObjectDataBinding binding;
		public T Minimum, Maximum;
		GenericNumberProvider<T> numberProvider;

		public ConvertedTextbox()
		{
			numberProvider = new U();
			// Caps the width at 72 pixels; the height cap is large enough to leave the height
			// free.
			MaximumSize = new Size(72, 12345);
			Margin = new Padding(Margin.Left, 0, Margin.Right, Margin.Bottom);
			// By default the allowed range is the full range of T as reported by the provider.
			Minimum = numberProvider.MinValue;
			Maximum = numberProvider.MaxValue;
		}

		bool selectAllOnEnter;
		public bool SelectAllOnEnter { get { return selectAllOnEnter; } set { selectAllOnEnter = value; } }

		public void ChangeBindingTo(object obj, string dataMember)
		{
			if (obj == null) {
				binding = null;
				return;
			}
			binding = new ObjectDataBinding(dataMember, obj);
			// Setting Text runs OnTextChanged with the binding already in place, so the loaded
			// value is parsed and written back.
			Text = binding.GetValue().ToString();
		}

		protected override void OnTextChanged(EventArgs e)
		{
			T val;
			if (binding != null)
				if (numberProvider.TryParse(Text, out val))
				{
					// With Minimum 0 and Maximum 100, the text "150" shows the message and leaves
					// the property unchanged.
					if (val.IsLessThan(Minimum) || val.IsGreaterThan(Maximum))
						Dialogs.ShowMessage(L.Loc("Value should be between {0} and {1}!").MyFormat(Minimum, Maximum), L.Loc("Wrongly formatted number!"), null);
					else
						binding.SetValue(val);
				}

			base.OnTextChanged(e);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			// Selecting everything on click and on focus lets typing replace the whole number.
			if (SelectAllOnEnter) SelectAll();
		}

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			if (SelectAllOnEnter) SelectAll();
		}
	}
}
