/*
 * Popup with a read-only multiline text box anchored to all edges; SetContent replaces its whole
 * text.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalraLix.UI;

internal sealed class TextPopup:ZalraLixPopup
{
    private TextBox textBox;
    public TextPopup() {
        InitializeComponent();
    }
    private void InitializeComponent() {
        textBox=new TextBox();
        SuspendLayout();
        textBox.Anchor=AnchorStyles.Top|AnchorStyles.Bottom|AnchorStyles.Right|AnchorStyles.Left;
        textBox.Location=new Point(12,12);
        textBox.Multiline=true;
        textBox.Name="textBox";
        textBox.ReadOnly=true;
        textBox.Size=new Size(270,248);
        textBox.TabIndex=0;
        ClientSize=new Size(294,272);
        Controls.Add(textBox);
        Name="PopupDebug";
        Text="Debug";
        ResumeLayout(false);
        PerformLayout();
    }
    internal void SetContent(string a) {
        textBox.Text=a;
    }
}
