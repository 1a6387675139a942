using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using SlimEngine;
using ZalraLix.UI.GenericUI;

namespace ZalraLix.UI
{
    /// <summary>
    /// AnythingEditor's editor for a Rotation3 property: one trackbar per angle, shown in degrees
    /// from -180 to 180. Every change writes the whole rotation back to the bound property.
    /// </summary>
    public class Rotation3Editor : BindedUserControl<Rotation3>, IImmutableEditControl, IRefreshableControl
    {
        /// <summary>
        /// A 16 px label plus a 261 px trackbar make the 277 px width, and three rows of 43 px make
        /// the height.
        /// </summary>
        private const int rowHeight = 43;

        private ObjectDataBinding binding;
        /// <summary>
        /// Set while Value is set in code, so the trackbars' change events write nothing back.
        /// </summary>
        private bool settingValue;
        private readonly AdvancedTrackbar trackbarX;
        private readonly AdvancedTrackbar trackbarY;
        private readonly AdvancedTrackbar trackbarZ;

        public Rotation3Editor()
        {
            SuspendLayout();
            // No auto scaling, so the fixed pixel layout is not stretched by font or DPI.
            AutoScaleMode = AutoScaleMode.None;
            trackbarX = AddAngle("X", 0);
            trackbarY = AddAngle("Y", 1);
            trackbarZ = AddAngle("Z", 2);
            Size = new Size(277, 3 * rowHeight);
            ResumeLayout(false);
        }

        private AdvancedTrackbar AddAngle(string axis, int row)
        {
            var label = new Label();
            label.Text = axis;
            label.AutoSize = false;
            label.TextAlign = ContentAlignment.MiddleLeft;
            label.Location = new Point(0, row * rowHeight);
            label.Size = new Size(16, rowHeight);

            var trackbar = new AdvancedTrackbar();
            trackbar.Location = new Point(16, row * rowHeight);
            trackbar.Size = new Size(261, rowHeight);
            trackbar.Margin = new Padding(0);
            trackbar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            trackbar.Scale = ScaleEnum.Linear;
            // Angles are held in radians and shown in degrees.
            trackbar.TextboxMultiplicator = (float)(180.0 / Math.PI);
            trackbar.AppendString = "°";
            trackbar.Minimum = (float)-Math.PI;
            trackbar.Maximum = (float)Math.PI;
            // The limits only shape the slider; typed values may go beyond them.
            trackbar.AllowExceedMinimum = true;
            trackbar.AllowExceedMaximum = true;
            trackbar.ValueChanged += OnTrackbarValueChanged;

            Controls.Add(label);
            Controls.Add(trackbar);
            return trackbar;
        }

        public override Rotation3 Value
        {
            // Built from the trackbars, so typed angles beyond ±π come back as they are.
            get { return new Rotation3(trackbarX.FloatValue, trackbarY.FloatValue, trackbarZ.FloatValue); }
            set
            {
                settingValue = true;
                // finally clears the flag even if a trackbar throws. Left set, it would stop every
                // later write-back.
                try
                {
                    trackbarX.FloatValue = value.AngleX;
                    trackbarY.FloatValue = value.AngleY;
                    trackbarZ.FloatValue = value.AngleZ;
                }
                finally
                {
                    settingValue = false;
                }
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
                // Setting Value raises the trackbars' change events, and settingValue keeps them
                // from writing the read value back.
                Value = binding.GetValue<Rotation3>();
            }
        }

        private void OnTrackbarValueChanged()
        {
            if (binding != null && !settingValue)
            {
                // Each change of one angle writes a new Rotation3 built from all three.
                binding.SetValue(Value);
            }
        }
    }
}
