using SlimDX;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace ZalraLix.UI
{
	/// <summary>
	/// Edits a Vector3 property with one trackbar per axis; every change writes the whole vector
	/// back to the bound property.
	/// </summary>
	public class Vector3Editor : UserControl, IImmutableEditControl, IRefreshableControl
	{
		private ObjectDataBinding binding;
		/// <summary>
		/// Set while Value is set in code, so the trackbars' change events write nothing back.
		/// </summary>
		private bool settingValue;
		private readonly AdvancedTrackbar trackbarX;
		private readonly AdvancedTrackbar trackbarY;
		private readonly AdvancedTrackbar trackbarZ;

		public Vector3Editor()
		{
			SuspendLayout();
			AutoScaleMode = AutoScaleMode.None;
			trackbarX = AddAxis("X", 0);
			trackbarY = AddAxis("Y", 1);
			trackbarZ = AddAxis("Z", 2);
			// Three rows of 43 px make the height, and 16 px labels plus 261 px trackbars give the
			// 277 px width.
			Size = new Size(277, 3 * 43);
			ResumeLayout(false);
		}

		private AdvancedTrackbar AddAxis(string axis, int row)
		{
			var label = new Label();
			label.Text = axis;
			label.AutoSize = false;
			label.TextAlign = ContentAlignment.MiddleLeft;
			label.Location = new Point(0, row * 43);
			label.Size = new Size(16, 43);

			var trackbar = new AdvancedTrackbar();
			trackbar.Location = new Point(16, row * 43);
			trackbar.Size = new Size(261, 43);
			trackbar.Margin = new Padding(0);
			trackbar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			trackbar.Scale = ScaleEnum.Linear;
			// Values show one decimal.
			trackbar.DecimalPlaces = 1;
			// The limits only shape the slider; typed values may go beyond them.
			trackbar.AllowExceedMinimum = true;
			trackbar.AllowExceedMaximum = true;
			trackbar.ValueChanged += OnTrackbarValueChanged;

			Controls.Add(label);
			Controls.Add(trackbar);
			return trackbar;
		}

		public Vector3 Value
		{
			get
			{
				return new Vector3(trackbarX.FloatValue, trackbarY.FloatValue, trackbarZ.FloatValue);
			}
			set
			{
				settingValue = true;
				// finally clears the flag even if a trackbar throws. Left set, it would skip every
				// later write-back.
				try
				{
					trackbarX.FloatValue = value.X;
					trackbarY.FloatValue = value.Y;
					trackbarZ.FloatValue = value.Z;
				}
				finally
				{
					settingValue = false;
				}
			}
		}

		/// <summary>
		/// Min and Max only set the sliders' ranges, so values typed beyond them are kept.
		/// </summary>
		public Vector3 Min
		{
			get
			{
				return new Vector3(trackbarX.Minimum, trackbarY.Minimum, trackbarZ.Minimum);
			}
			set
			{
				trackbarX.Minimum = value.X;
				trackbarY.Minimum = value.Y;
				trackbarZ.Minimum = value.Z;
			}
		}

		public Vector3 Max
		{
			get
			{
				return new Vector3(trackbarX.Maximum, trackbarY.Maximum, trackbarZ.Maximum);
			}
			set
			{
				trackbarX.Maximum = value.X;
				trackbarY.Maximum = value.Y;
				trackbarZ.Maximum = value.Z;
			}
		}

		public void ChangeBindingTo(object obj, string property)
		{
			binding = new ObjectDataBinding(property, obj);
			UpdateFromBinding();
		}

		public void ChangeBindingTo(object obj, PropertyInfo property)
		{
			binding = new ObjectDataBinding(property, obj);
			UpdateFromBinding();
		}

		public void RecreateTheBinding(object newObj)
		{
			// Needs an earlier ChangeBindingTo, because binding is null before that and this
			// throws.
			ChangeBindingTo(newObj, binding.PropertyName);
		}

		public void UpdateFromBinding()
		{
			if (binding != null)
			{
				// Setting Value raises the trackbars' events, and settingValue keeps them from
				// writing back.
				Value = binding.GetValue<Vector3>();
			}
		}

		private void OnTrackbarValueChanged()
		{
			if (binding != null && !settingValue)
			{
				binding.SetValue(Value);
			}
		}
	}
}
