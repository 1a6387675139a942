/*
 * Declares part of a Windows Forms dialog with static numeric and byte-array fields that every
 * instance of the form shares, plus two buttons and a text box.
 */
using System.Windows.Forms;
using System.Security.Cryptography;

namespace ZalraLix.UI {
    public partial class ActivationForm : Form {
        const int nrHashBytes = 20;

        static char[] alphabet;
        internal static BigInteger p, q, g, y;

        internal static byte[][] rValues;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button cancelButton;
    }
}
