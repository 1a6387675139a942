using System;
using System.Windows.Forms;
using ZalraLix.Effects;

namespace ZalraLix.UI.Effect_Editing
{
    /// <summary>
    /// Edits a StarDistribution property: its shape, its speed factor and the spread of the
    /// speeds. Picking another shape replaces the distribution, keeping speed and spread.
    /// </summary>
    public class DistributionEditor : UserControl
    {
        /// <summary>
        /// The shapes offered.
        /// </summary>
        private static readonly Type[] Shapes =
        {
            typeof(SphericalDistribution), typeof(HemisphereDistribution), typeof(HeartDistribution),
            typeof(VerticalUpwardsDistribution), typeof(EruptionDistribution), typeof(MineDistribution),
        };

        private readonly ComboBox shapeBox;
        private readonly NumericUpDown speedBox;
        private readonly NumericUpDown sigmaBox;
        private ObjectDataBinding data;
        private bool updating;

        public DistributionEditor()
        {
            shapeBox = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
            foreach (Type shape in Shapes)
                shapeBox.Items.Add(Activator.CreateInstance(shape));
            speedBox = new NumericUpDown { Dock = DockStyle.Top, DecimalPlaces = 2, Increment = 0.05m, Maximum = 10 };
            sigmaBox = new NumericUpDown { Dock = DockStyle.Top, DecimalPlaces = 2, Increment = 0.01m, Maximum = 2 };

            shapeBox.SelectedIndexChanged += (sender, e) => WriteBack();
            speedBox.ValueChanged += (sender, e) => WriteBack();
            sigmaBox.ValueChanged += (sender, e) => WriteBack();

            // Top-docked controls are laid out from the last one added, so the shape box shows
            // first, then speed, then sigma.
            Controls.Add(sigmaBox);
            Controls.Add(speedBox);
            Controls.Add(shapeBox);
            Height = shapeBox.Height + speedBox.Height + sigmaBox.Height;
        }

        public event Action ValueChanged;

        /// <summary>
        /// Edits the distribution in the named property of obj; a null obj clears the binding.
        /// </summary>
        public void BindTo(object obj, string property)
        {
            data = obj == null ? null : new ObjectDataBinding(property, obj);
            ReadValue();
        }

        private void ReadValue()
        {
            // Without a binding or a value, the shape box is cleared but speed and sigma keep
            // their numbers.
            StarDistribution distribution = data != null ? data.GetValue<StarDistribution>() : null;
            // The changes below raise the boxes' events, and updating keeps those events from
            // writing a new distribution back.
            updating = true;
            // A distribution whose type is not in Shapes leaves no shape selected. Edits then
            // write nothing until a shape is picked.
            shapeBox.SelectedIndex = -1;
            if (distribution != null)
            {
                for (int i = 0; i < Shapes.Length; i++)
                {
                    if (Shapes[i] == distribution.GetType())
                        shapeBox.SelectedIndex = i;
                }
                // NumericUpDown throws on a value outside its range, so a speed of 12 is shown as
                // 10.
                speedBox.Value = Clamp((decimal)distribution.Speed, speedBox);
                sigmaBox.Value = Clamp((decimal)distribution.Sigma, sigmaBox);
            }
            updating = false;
        }

        private static decimal Clamp(decimal value, NumericUpDown box)
        {
            return Math.Max(box.Minimum, Math.Min(box.Maximum, value));
        }

        private void WriteBack()
        {
            if (updating || data == null || shapeBox.SelectedIndex < 0)
                return;
            // A new instance is made each time, so any setting other than Speed and Sigma takes
            // the new shape's default.
            var distribution = (StarDistribution)Activator.CreateInstance(Shapes[shapeBox.SelectedIndex]);
            distribution.Speed = (float)speedBox.Value;
            distribution.Sigma = (float)sigmaBox.Value;
            data.SetValue(distribution);
            if (ValueChanged != null) ValueChanged();
        }
    }
}
