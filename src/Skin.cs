using System.Drawing;

/// <summary>
/// Images of the program's own buttons, from the program's art (GraphicRes, as ImageResources
/// reads it).
/// </summary>
static class Skin
{
  internal static Image getExitButtonImage()
  {
    return (Image)ImageResources.GetResourceManager().GetObject("btn_exit", ImageResources.GetResourceCulture());
  }
}
