using System.Windows.Forms;
using System.Numerics;

internal sealed partial class ActivationForm : Form
{
    private static char[] CharTable = { 'P', 'L', 'A', 'C', 'E', 'H', 'O', 'L', 'D', 'E', 'R' };

    internal static BigInteger KeyP;
    internal static BigInteger KeyQ;
    internal static BigInteger BaseOne;
    internal static BigInteger BaseTwo;
    internal static byte[][] KeyBlocks;

    private System.ComponentModel.IContainer componentParts;

    /// <summary>
    /// This field hides the inherited Form.AcceptButton property, so setting it leaves Enter
    /// without a default button.
    /// </summary>
    private Button AcceptButton;

    private TextBox InputBox;

    /// <summary>
    /// This field likewise hides Form.CancelButton.
    /// </summary>
    private Button CancelButton;
}
