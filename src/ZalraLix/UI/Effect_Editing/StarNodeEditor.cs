/*
 * Edits one stars effect node: the constructor binds each trackbar, checkbox, combo and color
 * selector to a node property, then wires two rules. The variation trackbar's maximum follows the
 * temperature and multiplicity trackbars, and the offset trackbar is enabled from the node's
 * Birthtime.
 */
using System;
using System.Linq;
using System.Windows.Forms;
namespace ZalraLix.UI.Effect_Editing
{
    /// <summary>
    /// Knoteneditor für Sternchen-Effekte
    /// </summary>
    public partial class StarNodeEditor : UserControl
    {
        ZalraLix.Effects.Stars node;

        public StarNodeEditor(ZalraLix.Effects.Stars node)
        {
            this.node = node;

            InitializeComponent();


            simpleDistributionEditor1.BindTo(node, "Distribution");
            // The distribution editor and the count controls below are shown only when the node's
            // flags ask for them.
            simpleDistributionEditor1.Visible = node.ShowDistributionControls;

            trackAmount.ChangeBindingTo(node, "Counts"); trackAmount.Visible = lblTrkAmount.Visible = node.ShowCountControls;
            trkTemperature.ChangeBindingTo(node, "Temperature");
            trkMultiplicity.ChangeBindingTo(node, "StarMultiplicity");
            comboBox2.ChangeBindingTo(node, "Type", typeof(ZalraLix.Effects.Stars.TypeEnum));
            trkTurnTrailLength.ChangeBindingTo(node, "amountTurnTrail");
            cbTurnTrail.ChangeBindingTo(node, "TurnTrail");
            cbTrail.ChangeBindingTo(node, "Trail");
            trailColor.ChangeDataBindingTo(node, "topTrailColor");
            colorSpectrum.ChangeDataBindingTo(node, "StarColor");
            trkVariation.ChangeBindingTo(node, "VariableSpectrum");
            trkOffsetVar.ChangeBindingTo(node, "OffsetSpectrum");

            trkVariation.ValueChanged += trkVariation_ValueChanged;
            trkTemperature.ValueChanged += limitVariation;
            trkMultiplicity.ValueChanged += limitVariation;
            trkTurnTrailLength.AllowExceedMaximum = true;
            trkVariation.AllowExceedMaximum = true;

            // Both rules run once here because their handlers fire only on later changes.
            limitVariation();
            trkVariation_ValueChanged();
        }

        void limitVariation()
        {
            // Example: temperature 3.0 and multiplicity 1.5 give a maximum of 1.5.
            trkVariation.Maximum = Math.Min(trkTemperature.FloatValue, trkMultiplicity.FloatValue);

        }

        void trkVariation_ValueChanged()
        {
            // Depends only on the node's Birthtime, not on the variation value whose change
            // triggers it.
            trkOffsetVar.Enabled = node.Birthtime > 0.001;
        }
    }
}
