/*
 * A user control that binds a TerrainGenParams object to an embedded property editor and raises
 * GeneratePressed when its button is clicked. Creating the terrain is left to the subscriber,
 * which reads Params.
 */
using System;
using System.Windows.Forms;
using ZalraLix.Graphics.Terrain;

namespace ZalraLix.World
{
    /// <summary>
    /// Lets the user edit the parameters for a new terrain and request its creation.
    /// </summary>
    public partial class GenerateTerrainControl : UserControl
    {
        TerrainGenParams generateParams;

        public GenerateTerrainControl()
        {
            InitializeComponent();
            // Binds a default parameter set so the editor has an object to show from the start.
            ChangeBindingTo(new TerrainGenParams());
        }

        public TerrainGenParams Params
        {
            get { return generateParams; }
            set { generateParams = value; }
        }

        public event System.Action GeneratePressed;

        public void ChangeBindingTo(TerrainGenParams p)
        {
            Params = p;
            // Params is set before the editor is rebound. Assigning Params directly does not
            // rebind the editor.
            anythingEditor1.ChangeBindingTo(p, string.Empty, null);
        }

        private void GenerateButton_Click(object sender, EventArgs e)
        {
            ExtensionMethodsShared.Fire(GeneratePressed);
        }
    }
}
