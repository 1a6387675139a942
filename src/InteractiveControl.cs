/*
 * Picture box that swaps between two images on hover and opens help on any mouse press.
 */
using System.Windows.Forms;

internal sealed class InteractiveControl : HoverPictureBox {
    public InteractiveControl() {
        SetNormalImage(ImageResources.ImageResource02());
        SetHoverImage(ImageResources.ImageResource03());
    }

    protected override void OnMouseDown(MouseEventArgs e) {
        SystemActions.OpenHelp();
        base.OnMouseDown(e);
    }
}
