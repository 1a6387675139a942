/*
 * Shows an AutoSequence by replacing all child controls with one editor that spans the view's
 * width inside a scrolling area.
 */
using System.Windows.Forms;
using ZalraLix;
using ZalraLixShared.GenericUI;

sealed class AutoSequenceView : UserControl {
    public void ShowSequence(AutoSequence x) {
        if (x == null) return;
        Controls.ClearAndDispose();
        var ae = new ZalraLix.UI.AnythingEditor(x, "AutoSequence");
        AutoSequenceView.AddFullWidthEditor(ae, this);
    }

    public static void AddFullWidthEditor(ZalraLix.UI.AnythingEditor ae, Control ContainerControl) {
        System.Diagnostics.Contracts.Contract.Requires(ae.Dock != DockStyle.Fill);
        System.Diagnostics.Contracts.Contract.Requires(!ae.AutoSize);

        // Width is read from the container once; the left and right anchors then keep it matched
        // on resize, while the height stays at the editor's preferred height.
        ae.Size = new System.Drawing.Size(ContainerControl.Width, ae.PreferredSize.Height);
        ae.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
        ContainerControl.Controls.Add(ae);
    }

    public AutoSequenceView() {
        AutoScroll = true;
    }
}
