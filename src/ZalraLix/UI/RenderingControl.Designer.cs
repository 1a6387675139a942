namespace ZalraLix.UI
{
	partial class RenderingControl
	{
		private System.ComponentModel.IContainer components = null;
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			this.Panel = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// Panel
			// 
			this.Panel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.Panel.BackColor = System.Drawing.Color.Black;
			this.Panel.Location = new System.Drawing.Point(0, 0);
			this.Panel.Margin = new System.Windows.Forms.Padding(4);
			this.Panel.Name = "Panel";
			this.Panel.Size = new System.Drawing.Size(678, 395);
			this.Panel.TabIndex = 0;
			// 
			// RenderingControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.Panel);
			this.Margin = new System.Windows.Forms.Padding(4);
			this.Name = "RenderingControl";
			this.Size = new System.Drawing.Size(678, 395);
			this.ResumeLayout(false);
		}
		
		private System.Windows.Forms.Panel Panel;
	}
}
