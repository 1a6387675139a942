/*
 * Edits one shell effect node: the constructor binds the trackbars and the size selector to node
 * properties, and each change runs setValuesFromCharge, which recomputes the node and refreshes
 * the flight label and the checkbox. The SizeSelection setter stores the simple or advanced choice
 * on the node and shows the matching panel. EventsEnabled is shared with the checkbox Click
 * handler in the designer code, so that updates made by code do not reset LiftingCharge.
 */
using System;
using System.Windows.Forms;

namespace ZalraLix.UI.Effect_Editing
{
    /// <summary>
    /// Knoteneditor für Shell Effekte
    /// </summary>
    public partial class ShellNodeEditor : UserControl
    {
        ZalraLix.Effects.Shell node;
        /// <summary>
        /// Cleared while setValuesFromCharge writes the checkbox; the designer Click handler zeroes
        /// LiftingCharge only while this is true.
        /// </summary>
        bool EventsEnabled = true;

        public ShellNodeEditor(ZalraLix.Effects.Shell node)
        {
            this.node = node;

            InitializeComponent();

            selectSize.AnyValueChanged += selectSize_AnyValueChanged;

            trkDiameter.ChangeBindingTo(node, "LiftingCharge");
            trkLiftingCharge.ChangeBindingTo(node, "ChargeDuration");

            // Runs before SizeSelection is applied; if the node has no lift charge it already
            // stores Advanced on the node, so the assignment below reads Advanced back.
            setValuesFromCharge();

            advancedSize.Visible = false;
            SizeSelection = node.SizeSelection;
            node.Changed += node_Changed;
        }

        void node_Changed(ZalraLix.Effects.MyTreeNode<ZalraLix.Effects.BaseEffectNode> obj)
        {
        }

        void selectSize_AnyValueChanged()
        {
            setValuesFromCharge();
        }

        void setValuesFromCharge()
        {
            // Recomputes the node before Mass and PredictMaximumHeight are read.
            node.UpdateParameters();

            if (node.LiftingCharge > 0)
            {
                float charge_duration;
                float height = node.PredictMaximumHeight(out charge_duration);
                lblFlightLabel.Text = "Startmasse: " + node.Mass.ToString("0.00") + " kg" + Environment.NewLine +
                L.Loc("mittlere Beschleunigung in den ersten {1} s bis maximale Höhe {0} m").MyFormat(height.ToString("0.00"), charge_duration.ToString("0.000"));
            }
            else
            {
                lblFlightLabel.Text = "Flugparameter";
            }
            EventsEnabled = false;
            cbLiftingCharge.Checked = node.LiftingCharge > 0;
            lnkSimple.Visible = node.HasLiftCharge;
            // Without a lift charge, lnkSimple is hidden and the view is forced to Advanced.
            if (!node.HasLiftCharge)
            {
                SizeSelection = ZalraLix.Effects.SizeSelectionEnum.Advanced;
            }
            EventsEnabled = true;
        }

        void cbLiftingCharge_CheckedChanged(object sender, EventArgs e)
        {

        }

        void trkLiftingCharge_ValueChanged()
        {
            setValuesFromCharge();
        }

        ZalraLix.Effects.SizeSelectionEnum SizeSelection
        {
            set
            {
                node.SizeSelection = value;
                advancedSize.Visible = node.SizeSelection == ZalraLix.Effects.SizeSelectionEnum.Advanced;
                simpleSize.Visible = node.SizeSelection == ZalraLix.Effects.SizeSelectionEnum.Simple;
                // The preset combo is rebound to the node's Value only when the simple panel is
                // shown, which also loads the current preset into it.
                if (simpleSize.Visible)
                {
                    selectSize.ChangeBindingTo(node, "Value");
                }
                node.UpdateParameters();
            }
        }

        private void lnkAdvanced_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SizeSelection = ZalraLix.Effects.SizeSelectionEnum.Advanced;
            trkDiameter.UpdateFromBinding();
            trkLiftingCharge.UpdateFromBinding();
            setValuesFromCharge();
        }
    }
}
