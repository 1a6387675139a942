/*
 * Reports video rendering progress in a fixed dialog: each Update call fills the bar from a
 * fraction, logs the frame and percentage, puts both in the title and shows the given remark,
 * while Cancel only closes the form.
 */
using System.ComponentModel;
using System.Windows.Forms;
using ZalraLixShared;
using ZalraLix;

namespace ZalraLix.UI
{
	public class VideoRenderingForm : Form
	{
		private IContainer components;
		private ProgressBar progressBar1;
		private Button buttonCancel;
		private Label label1;
		private Label label2;

		public VideoRenderingForm()
		{
			InitializeComponent();
			// label2 starts hidden, and Update never shows it.
			label2.Visible = false;
		}

		public void Update(float progress, int frameNr, string comments)
		{
			// progress is a fraction from 0 to 1; 0.425 shows 42 on the bar. Values outside the
			// bar range make the assignment throw.
			progressBar1.Value = checked((int)(progress * 100f));
            Dialogs.VideoEncoding.Write("frameNr=" + frameNr + " progress=" + (progress * 100f).ToString("0.0"));
            // The title shows the frame number and the percentage with one decimal, such as 42.5%.
            Text = L.Get("Rendering Video", string.Empty) + frameNr + " (" + (progress * 100f).ToString("0.0") + "%)";
			// Each call replaces the previous remark.
			label1.Text = comments;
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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(VideoRenderingForm));
			progressBar1 = new ProgressBar();
			buttonCancel = new Button();
			label1 = new Label();
			label2 = new Label();
			SuspendLayout();
			resources.ApplyResources(progressBar1, ResourceStrings.DecodeString(-412233323));
			progressBar1.Name = ResourceStrings.DecodeString(-412233323);
			resources.ApplyResources(buttonCancel, ResourceStrings.DecodeString(-412233309));
			buttonCancel.Name = ResourceStrings.DecodeString(-412233309);
			buttonCancel.UseVisualStyleBackColor = true;
			buttonCancel.Click += delegate
			{
				Close();
			};
			resources.ApplyResources(label1, ResourceStrings.DecodeString(-412233295));
			label1.Name = ResourceStrings.DecodeString(-412233295);
			resources.ApplyResources(label2, ResourceStrings.DecodeString(-412233635));
			label2.Name = ResourceStrings.DecodeString(-412233635);
			resources.ApplyResources(this, ResourceStrings.DecodeString(-412291851));
			AutoScaleMode = AutoScaleMode.None;
			Controls.Add(label2);
			Controls.Add(label1);
			Controls.Add(buttonCancel);
			Controls.Add(progressBar1);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = ResourceStrings.DecodeString(-412233623);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
