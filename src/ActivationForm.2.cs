/*
 * Validates activation keys and runs the dialog that accepts them. A key loses its hyphens and
 * must then be 35 characters long. Its first 3 characters, parsed with the static character table,
 * give a block index into KeyBlocks, and the remaining 32 give a signature. That signature is
 * verified in DSA form against KeyP, KeyQ, BaseOne and BaseTwo, which are read but never set here,
 * so they must be filled before any check runs. The accept handler passes the text box content
 * through IsKeyAccepted and, on success, saves it and closes the dialog with OK.
 */
using System;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Windows.Forms;
using PyroSoundLib;

internal sealed partial class ActivationForm : Form {
	private static char[] CharTable = { 'P', 'L', 'A', 'C', 'E', 'H', 'O', 'L', 'D', 'E', 'R' };
	internal static BigInteger KeyP;
	internal static BigInteger KeyQ;
	internal static BigInteger BaseOne;
	internal static BigInteger BaseTwo;
	/// <summary>
	/// Indexed by the parsed key index; an index at or past the end, or a null entry, makes the key
	/// invalid.
	/// </summary>
	internal static byte[][] KeyBlocks;
	private IContainer componentParts;
	/// <summary>
	/// Hides Form.AcceptButton; InitializeComponents assigns this button to base.AcceptButton so
	/// that pressing Enter clicks it.
	/// </summary>
	private new Button AcceptButton;
	private TextBox InputBox;
	private new Button CancelButton;
	public ActivationForm() {
		InitializeComponents();
	}
	internal static bool IsValidKey(string key) {
		bool result;
		if (string.IsNullOrEmpty(key)) {
			result = false;
		} else {
			BigInteger index;
			BigInteger signature;
			if (!TryParseKey(key, out index, out signature)) {
				result = false;
			} else {
				int block = index.IntValue();
				// The bounds and null check runs before the lookup, so an index the table does not
				// hold fails cleanly instead of throwing.
				if (block >= KeyBlocks.Length || KeyBlocks[block] == null) {
					result = false;
				} else {
					// The stored block serves as the r value and the key index as the signed
					// message, so a signature is valid only for its own block.
					result = VerifySignature(index, new BigInteger(KeyBlocks[block]), signature);
				}
			}
		}
		return result;
	}
	internal static bool IsKeyAccepted(string key) {
		// Accepts whenever the nf.tkd() call returns true, whatever the key; otherwise it accepts
		// only in portable mode with a key that verifies.
		return nf.tkd() || (ZalraLix.GlobalSettings.IsPortableMode && IsValidKey(key));
	}
	internal static bool VerifySignature(BigInteger message, BigInteger r, BigInteger s) {
		bool result;
		// Both r and s must lie strictly between 0 and KeyQ; out-of-range values fail before any
		// arithmetic, which also keeps modInverse from being given zero.
		if (!(r > (BigInteger)0 && r < KeyQ && s > (BigInteger)0 && s < KeyQ)) {
			result = false;
		} else {
			BigInteger inverse = s.modInverse(KeyQ);
			BigInteger u1 = (HashMessage(message) * inverse) % KeyQ;
			BigInteger u2 = (r * inverse) % KeyQ;
			// Reduces modulo KeyP and then modulo KeyQ, so v falls in the same range as r for the
			// equality test.
			BigInteger v = (BaseOne.modPow(u1, KeyP) * BaseTwo.modPow(u2, KeyP)) % KeyP % KeyQ;
			result = (v == r);
		}
		return result;
	}
	internal static BigInteger HashMessage(BigInteger message) {
		SHA1 sha = SHA1.Create();
		BigInteger result;
		try {
			byte[] bytes = message.getBytes();
			byte[] hash = sha.ComputeHash(bytes, 0, bytes.Length);
			// A SHA-1 digest is 20 bytes, so the loop copies the whole hash into the array that
			// builds the number.
			byte[] array = new byte[20];
			for (int i = 0; i < array.Length; i++) {
				array[i] = hash[i];
			}
			result = new BigInteger(array);
		} finally {
			if (sha != null) {
				((IDisposable)sha).Dispose();
			}
		}
		return result;
	}
	internal static bool TryParseKey(string key, out BigInteger index, out BigInteger signature) {
		// Hyphens are removed before the length check, so a grouped key and the same 35 characters
		// without separators parse alike.
		key = key.Replace("-", string.Empty).Trim();
		signature = (BigInteger)0;
		index = (BigInteger)0;
		bool result;
		if (key.Length != 35) {
			result = false;
		} else {
			// Either part failing to parse with the character table rejects the key, and both
			// outputs keep the zero assigned above.
			bool flag = !BigInteger.TryParse(key.Substring(0, 3), CharTable, out index);
			if (flag) {
				result = false;
			} else {
				flag = !BigInteger.TryParse(key.Substring(3), CharTable, out signature);
				if (flag) {
					result = false;
				} else {
					result = true;
				}
			}
		}
		return result;
	}
	private void OnAcceptClicked(object sender, EventArgs e) {
		bool flag = !ActivationForm.IsKeyAccepted(this.InputBox.Text);
		if (flag) {
			MessageBox.Show(ZalraLix.L.Loc("We hope you enjoy HotSpring!\r\n\r\nTo support our new company, you can e-mail feedback to support@sybevo.nl, \r\ntell other Pyrotechnic Artists about our new software or... \r\n\r\nOr, best of all, if you like HotSpring, you can purchase a license."), "HotSpring", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		} else {
			PyroSoundEngine.Save(this.InputBox.Text);
			MessageBox.Show("We hope you enjoy HotSpring!\r\n\r\nTo support our new company, you can e-mail feedback to support@sybevo.nl, \r\ntell other Pyrotechnic Artists about our new software or... \r\n\r\nOr, best of all, you can purchase a license. Those will be made available shortly.", "Thanks for your purchase!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			// Setting DialogResult closes the modal dialog with OK; on failure it stays unset, so
			// the dialog remains open for another try.
			base.DialogResult = DialogResult.OK;
		}
	}
	private void OnFormActivated(object sender, EventArgs e) {
		string text = Clipboard.GetText(TextDataFormat.Text).Trim();
		// Prefills only text that looks like a grouped key: 41 characters with hyphens and 35
		// without, so exactly six hyphens.
		bool flag = text.Length != 41 || text.Replace("-", string.Empty).Length != 35;
		if (!flag) {
			this.InputBox.Text = text;
		}
	}
	internal static void FailValidation() {
		throw new InvalidOperationException("Patching the code requires the license key, so you're busted :)\r\nIf you're trying to break the algorithm, see InnerExceptions", new ArgumentException("Test"));
	}
	protected override void Dispose(bool disposing) {
		bool flag = disposing && this.componentParts != null;
		if (flag) {
			this.componentParts.Dispose();
		}
		base.Dispose(disposing);
	}
	private void InitializeComponents() {
		ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(ActivationForm));
		this.AcceptButton = new Button();
		this.InputBox = new TextBox();
		this.CancelButton = new Button();
		base.SuspendLayout();
		componentResourceManager.ApplyResources(this.AcceptButton, "button1");
		this.AcceptButton.Name = "button1";
		this.AcceptButton.UseVisualStyleBackColor = true;
		this.AcceptButton.Click += this.OnAcceptClicked;
		componentResourceManager.ApplyResources(this.InputBox, "textBox1");
		this.InputBox.Name = "textBox1";
		// Uppercases letters as they are typed, so lowercase input still matches the table's
		// uppercase characters.
		this.InputBox.KeyPress += delegate(object sender, KeyPressEventArgs e) {
			bool flag = char.IsLower(e.KeyChar);
			if (flag) {
				e.KeyChar = char.ToUpperInvariant(e.KeyChar);
			}
		};
		componentResourceManager.ApplyResources(this.CancelButton, "btnCancel");
		this.CancelButton.DialogResult = DialogResult.Cancel;
		this.CancelButton.Name = "btnCancel";
		this.CancelButton.UseVisualStyleBackColor = true;
		this.CancelButton.Click += delegate(object sender, EventArgs e) {
			base.DialogResult = DialogResult.Cancel;
		};
		base.AcceptButton = this.AcceptButton;
		base.AutoScaleMode = AutoScaleMode.None;
		base.CancelButton = this.CancelButton;
		componentResourceManager.ApplyResources(this, "$this");
		base.Controls.Add(this.CancelButton);
		base.Controls.Add(this.InputBox);
		base.Controls.Add(this.AcceptButton);
		base.Name = "Form1";
		base.ShowInTaskbar = false;
		base.Activated += this.OnFormActivated;
		base.ResumeLayout(false);
		base.PerformLayout();
	}
}
