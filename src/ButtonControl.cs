using System.Windows.Forms;

/// <summary>
/// Picture box used as an image button, with a tool tip given at construction.
/// </summary>
class ButtonControl : PictureBox
{
  private readonly ToolTip toolTip = new ToolTip();

  public ButtonControl(string tooltip)
  {
    this.SizeMode = PictureBoxSizeMode.Zoom;
    this.toolTip.SetToolTip(this, tooltip);
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing)
      this.toolTip.Dispose();
    base.Dispose(disposing);
  }
}
