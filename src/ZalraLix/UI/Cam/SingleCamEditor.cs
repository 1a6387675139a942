/*
 * A user control that lets the user pick a camera type for a bound camera property and shows a
 * matching editor below the picker. ChangeBindingTo must run first: it binds to the property,
 * offers the Camera subclasses that CanEdit accepts and selects the current camera's type. The
 * selection handler swaps in a new camera when the type changes, then rebuilds the panel's single
 * editor through CreateEditor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using ZalraLix.Camera_System;
using ZalraLix.UI.Effect_Editing;
using ZalraLix.UI.GenericUI;

namespace ZalraLix.UI.Cam {
    public class SingleCamEditor : UserControl {
        private IContainer components = null;
        private SubclassSelectionBox subclassSelectionBox1;
        private Label label1;
        private Panel panel1;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.subclassSelectionBox1 = new SubclassSelectionBox();
            this.label1 = new Label();
            this.panel1 = new Panel();
            this.SuspendLayout();
            // 
            // subclassSelectionBox1
            // 
            this.subclassSelectionBox1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.subclassSelectionBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.subclassSelectionBox1.FormattingEnabled = true;
            this.subclassSelectionBox1.Location = new Point(55, 4);
            this.subclassSelectionBox1.Name = "subclassSelectionBox1";
            this.subclassSelectionBox1.ParentClass = null;
            this.subclassSelectionBox1.SelectedItem = null;
            this.subclassSelectionBox1.Size = new Size(286, 21);
            this.subclassSelectionBox1.TabIndex = 1;
            this.subclassSelectionBox1.UITextMode = SubclassSelectionBox.UITextEnum.UITextProvider;
            this.subclassSelectionBox1.SelectedValueChanged += new EventHandler(this.subclassSelectionBox1_SelectedValueChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(3, 7);
            this.label1.Name = "label1";
            this.label1.Size = new Size(34, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Type:";
            // 
            // panel1
            // 
            this.panel1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.panel1.Location = new Point(0, 31);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(344, 215);
            this.panel1.TabIndex = 3;
            // 
            // SingleCamEditor
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.subclassSelectionBox1);
            this.Name = "SingleCamEditor";
            this.Size = new Size(344, 249);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public SingleCamEditor() {
            InitializeComponent();
        }

        /// <summary>
        /// The bound value must already hold a non-null Camera, because its runtime type is read to
        /// preselect the picker.
        /// </summary>
        public void ChangeBindingTo(object obj, string property) {
            cam = new ObjectDataBinding(property, obj);

            //fill stuff
            subclassSelectionBox1.FillItems(typeof(Camera), t => CanEdit(t));
            subclassSelectionBox1.SelectedItem = cam.GetValue<Camera>().GetType();
        }

        private void subclassSelectionBox1_SelectedValueChanged(object sender, EventArgs e) {
            // Selection events can fire before any binding exists; there is nothing to edit yet.
            if (cam == null)
                return;

            // Replace the camera only when the type actually changes, so reselecting the current
            // type keeps the existing camera and its settings.
            if (cam.GetValue<Camera>().GetType() != (Type)subclassSelectionBox1.SelectedItem) {
                // The selected type needs a public parameterless constructor.
                cam.SetValue(Activator.CreateInstance((Type)subclassSelectionBox1.SelectedItem));
            }

            // Layout is suspended while the old editor is removed and the new one is docked, so
            // the panel lays out once.
            panel1.SuspendLayout();
            panel1.Controls.Clear();
            // The editor is built from the value read back from the binding, so it edits whichever
            // camera the property now holds.
            var control = CreateEditor(cam.GetValue<Camera>());
            control.Dock = DockStyle.Fill;

            panel1.Controls.Add(control);
            panel1.ResumeLayout();
        }

        /// <summary>
        /// Binding to the edited camera property; it stays null until ChangeBindingTo runs.
        /// </summary>
        private ObjectDataBinding cam;

        private bool CanEdit(Type camType) {
            // Only types CreateEditor handles are offered; add a type in both places, or
            // CreateEditor throws.
            return camType == typeof(StandardCamera) || camType == typeof(HelicopterCamera);
        }

        private Control CreateEditor(Camera cam) {
            if (cam is StandardCamera) {
                return new StandardCamEditor(cam as StandardCamera);
            } else if (cam is HelicopterCamera) {
                // A HelicopterCamera gets the general AnythingEditor only when this check passes;
                // otherwise a SorryCam control showing a localized message takes its place.
                if (ActivationForm.IsKeyAccepted(MainForm.errorLogText)) {
                    return new AnythingEditor(cam);
                } else {
                    return new SorryCam(ZalraLix.L.Loc(ResourceStrings.DecodeString(-412347741)));
                }
            }

            // Reached for any camera type not handled above.
            throw new NotImplementedException();
        }
    }
}
