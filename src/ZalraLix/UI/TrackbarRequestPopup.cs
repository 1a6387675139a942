/*
 * Shows a small tool window with one trackbar and one button that closes it. The trackbar can be
 * bound directly to a named property of a given object. The caller reads the chosen number from
 * IntValue or FloatValue. Every close, by the button or the window frame, sets DialogResult to OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using ZalraLixShared;
using System.Windows.Forms;

namespace ZalraLix.UI
{
	public class TrackbarRequestPopup : Form
	{
		private IContainer components;
		private AdvancedTrackbar advancedTrackbarMy;
		private Button button1;

		public TrackbarRequestPopup(string text, object obj, string property, int min, int max, int decimalPlaces = 0, string appendString = "")
		{
            InitializeComponent();
			Text = text;
			advancedTrackbarMy.AppendString = appendString;
			advancedTrackbarMy.Minimum = min;
			advancedTrackbarMy.Maximum = max;
			advancedTrackbarMy.DecimalPlaces = decimalPlaces;
			if (obj != null)
			{
				// With a null object nothing is bound, and the result is only available through
				// IntValue and FloatValue.
				advancedTrackbarMy.ChangeBindingTo(obj, property);
			}
			// Set on FormClosed, so ShowDialog reports OK however the window was closed.
			base.FormClosed += delegate
			{
				base.DialogResult = DialogResult.OK;
			};
		}

		/// <summary>
		/// Rounds the trackbar value; the checked cast throws OverflowException if the rounded
		/// value leaves the int range.
		/// </summary>
		public int IntValue => checked((int)Math.Round(advancedTrackbarMy.FloatValue));

		public float FloatValue => advancedTrackbarMy.FloatValue;

		public bool AllowExceedMaximum
		{
			get
			{
				return advancedTrackbarMy.AllowExceedMaximum;
			}
			set
			{
				advancedTrackbarMy.AllowExceedMaximum = value;
			}
		}

		private void button1_Click(object sender, EventArgs e)
		{
			Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			button1 = new Button();
			advancedTrackbarMy = new AdvancedTrackbar();
			SuspendLayout();
			button1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			button1.Location = new Point(302, 48);
			button1.Name = ResourceStrings.DecodeString(-412329888);
			button1.Size = new Size(75, 23);
			button1.TabIndex = 1;
			button1.Text = ResourceStrings.DecodeString(-412347573);
			button1.UseVisualStyleBackColor = true;
			button1.Click += new EventHandler(button1_Click);
			advancedTrackbarMy.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			advancedTrackbarMy.AppendString = null;
			advancedTrackbarMy.FloatValue = 0f;
			advancedTrackbarMy.FormatString = string.Empty;
			advancedTrackbarMy.Location = new Point(3, -1);
			advancedTrackbarMy.Margin = new Padding(4);
			advancedTrackbarMy.Maximum = 100f;
			advancedTrackbarMy.Minimum = 0f;
			advancedTrackbarMy.Name = ResourceStrings.DecodeString(-412232177);
			advancedTrackbarMy.Size = new Size(374, 43);
			advancedTrackbarMy.TabIndex = 0;
			advancedTrackbarMy.TextboxMultiplicator = 1f;
			AcceptButton = button1;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.None;
			ClientSize = new Size(381, 83);
			Controls.Add(button1);
			Controls.Add(advancedTrackbarMy);
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			Name = ResourceStrings.DecodeString(-412232162);
			Text = ResourceStrings.DecodeString(-412232162);
			ResumeLayout(false);
		}
	}
}
