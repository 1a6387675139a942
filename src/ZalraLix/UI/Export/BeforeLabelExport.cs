/*
 * A dialog that pairs a label export settings editor with a live preview. After the form is shown,
 * a background thread repeatedly renders a label page through `Data.PrintCuesAsLabels` into a
 * high-resolution bitmap. The bitmap is shrunk to fit the picture box with the page's aspect ratio
 * kept, then swapped in on the UI thread. Any rendering error hides the preview and shows
 * `noSampleLabel` instead. Closing the form stops the loop.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using ZalraLix.Export;
using ZalraLix.UI.GenericUI;
using PdfSharp.Drawing;

namespace ZalraLix.UI.Export
{
    public class BeforeLabelExport : Form
    {
        private LabelExportSettings LabelSettings;
        /// <summary>
        /// `volatile` lets the loop see the flag cleared from the UI thread.
        /// </summary>
        private volatile bool isRunning = true;
        private Thread thr;
        private ExportData<ExportCue> Data;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        public BeforeLabelExport(LabelExportSettings settings, ExportData<ExportCue> data)
        {
            this.Data = data;
            LabelSettings = settings;
            InitializeComponent();
            var obj = new AnythingEditor(settings);
            obj.Dock = DockStyle.Fill;
            settingsPanel.Controls.Add(obj);
            // The thread is only started in `OnShown`, once `picBox` has its laid-out size.
            thr = new Thread(ThreadBody);
        }

        protected override void OnShown(EventArgs e)
        {
            thr.Start();
            base.OnShown(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            // The flag is cleared before the abort.
            isRunning = false;
            thr.Abort();
            base.OnClosed(e);
        }

        private void ThreadBody()
        {

            Bitmap page=null;
            try
            {
                while (isRunning)
                {
                    try
                    {
                        Size available = picBox.Size;
                        // The width fills the box and the height follows the page aspect. For
                        // example, a 300x200 box and a 100x150 mm page give 300x450; since 450 >
                        // 200, `mul` is 0.444 and the result is about 133x200.
                        SizeF desired = new SizeF(picBox.Width,picBox.Width * ((float) LabelSettings.PageHeightMM/ (float) LabelSettings.PageWidthMM));
                        if (desired.Height > available.Height)
                        {
                            float mul = available.Height/desired.Height;
                            desired = new SizeF(desired.Width*mul,desired.Height*mul);
                        }
                        // Multiplies millimetres into the bitmap's pixel size; a width of 100 mm
                        // gives 283 px after truncation. The `checked` casts throw on overflow,
                        // which the outer catch turns into the no-sample state.
                        float scale = 2.83544f;

                        
                        using (var hires =
                            new Bitmap(
                                checked((int)(LabelSettings.PageWidthMM * scale)),
                                checked((int)(LabelSettings.PageHeightMM * scale))))
                        {
                            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(hires))
                            {
                                using (Brush brush = new SolidBrush(Color.White))
                                {
                                    // Paints the page white so areas without labels do not stay
                                    // transparent.
                                    g.FillRectangle(brush, new Rectangle(new Point(0, 0), hires.Size));
                                }
                                // Every page callback returns an `XGraphics` over the same `g`, so
                                // all output lands on this one bitmap.
                                Data.PrintCuesAsLabels((List<ExportCue> list) => XGraphics.FromGraphics(g, new XSize(1, 1)), LabelSettings, 1);
                            }
                            // Makes a resized copy for display; `hires` is disposed when the
                            // `using` block ends.
                            page = new Bitmap(hires, desired.ToSize());
                        }
                        // Controls are touched on the UI thread. The previous image is disposed
                        // before being replaced, and `ObjectDisposedException` covers a form that
                        // has closed in the meantime.
                        this.InvokeIfNecessary(delegate
                                                   {
                                                       try
                                                       {
                                                           noSampleLabel.Visible = false;
                                                           picBox.Visible = true;
                                                           if (picBox.Image != null)
                                                               picBox.Image.Dispose();
                                                           picBox.Image = page;
                                                       }
                                                       catch (ObjectDisposedException)
                                                       { }
                                                   });
                    }
                    catch (Exception)
                    {
                        // Any failure while rendering switches the display to `noSampleLabel`.
                        try
                        {
                            this.InvokeIfNecessary(delegate
                            {
                                try
                                {
                                    picBox.Visible = false;
                                    noSampleLabel.Visible = true;
                                }
                                catch (ObjectDisposedException)
                                { }
                            });
                        }
                        catch (ObjectDisposedException)
                        { }
                   }
                    // The pause between renders; settings edited in the meantime appear in the
                    // next pass.
                    Thread.Sleep(700);
                }
            }
            catch (ThreadAbortException)
            {
                // Disposes the most recently created preview bitmap when the thread is aborted.
                if (page != null)
                    page.Dispose();
            }
        }

        private void okayButton_Click(object sender, EventArgs e)
        {
            // Setting `DialogResult` closes the form when it is shown modally.
            DialogResult = DialogResult.OK;
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BeforeLabelExport));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.settingsGroup = new System.Windows.Forms.GroupBox();
            this.okayButton = new System.Windows.Forms.Button();
            this.settingsPanel = new System.Windows.Forms.Panel();
            this.labelSampleGroupBozx = new System.Windows.Forms.GroupBox();
            this.noSampleLabel = new System.Windows.Forms.Label();
            this.picBox = new System.Windows.Forms.PictureBox();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.settingsGroup.SuspendLayout();
            this.labelSampleGroupBozx.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBox)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.settingsGroup);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.labelSampleGroupBozx);
            // 
            // settingsGroup
            // 
            this.settingsGroup.Controls.Add(this.okayButton);
            this.settingsGroup.Controls.Add(this.settingsPanel);
            resources.ApplyResources(this.settingsGroup, "settingsGroup");
            this.settingsGroup.Name = "settingsGroup";
            this.settingsGroup.TabStop = false;
            // 
            // okayButton
            // 
            resources.ApplyResources(this.okayButton, "okayButton");
            this.okayButton.Name = "okayButton";
            this.okayButton.UseVisualStyleBackColor = true;
            this.okayButton.Click += new System.EventHandler(this.okayButton_Click);
            // 
            // settingsPanel
            // 
            resources.ApplyResources(this.settingsPanel, "settingsPanel");
            this.settingsPanel.Name = "settingsPanel";
            // 
            // labelSampleGroupBozx
            // 
            this.labelSampleGroupBozx.Controls.Add(this.noSampleLabel);
            this.labelSampleGroupBozx.Controls.Add(this.picBox);
            resources.ApplyResources(this.labelSampleGroupBozx, "labelSampleGroupBozx");
            this.labelSampleGroupBozx.Name = "labelSampleGroupBozx";
            this.labelSampleGroupBozx.TabStop = false;
            // 
            // noSampleLabel
            // 
            resources.ApplyResources(this.noSampleLabel, "noSampleLabel");
            this.noSampleLabel.Name = "noSampleLabel";
            // 
            // picBox
            // 
            resources.ApplyResources(this.picBox, "picBox");
            this.picBox.Name = "picBox";
            this.picBox.TabStop = false;
            // 
            // BeforeLabelExport
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "BeforeLabelExport";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.settingsGroup.ResumeLayout(false);
            this.labelSampleGroupBozx.ResumeLayout(false);
            this.labelSampleGroupBozx.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBox)).EndInit();
            this.ResumeLayout(false);

        }

        private SplitContainer splitContainer1;
        private GroupBox settingsGroup;
        private GroupBox labelSampleGroupBozx;
        private PictureBox picBox;
        private Button okayButton;
        private Panel settingsPanel;
        private Label noSampleLabel;
    }
}
