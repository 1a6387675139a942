using System.Windows.Forms;

/// <summary>
/// An empty window the debug menu opens, for trying out controls.
/// </summary>
sealed class testform : Form
{
	public testform()
	{
		Text = "testform";
	}
}
