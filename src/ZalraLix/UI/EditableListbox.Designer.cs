using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SlimDX;
using ZalraLix.Effects;
using SlimEngine;

namespace ZalraLix.UI {
    public class EditableListbox<T> : System.Windows.Forms.UserControl where T : class, new() {

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && ( components != null )) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.listBox = new System.Windows.Forms.ListBox();
            this.addButton = new System.Windows.Forms.Button();
            this.removeButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // listBox
            // 
            this.listBox.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right);
            this.listBox.FormattingEnabled = true;
            this.listBox.Location = new System.Drawing.Point(0, 0);
            this.listBox.Name = "listBox";
            this.listBox.Size = new System.Drawing.Size(150, 121);
            this.listBox.TabIndex = 0;
            this.listBox.SelectedIndexChanged += new System.EventHandler(this.listBox_SelectedIndexChanged);
            this.listBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBox_KeyDown);
            // 
            // addButton
            // 
            this.addButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.addButton.Location = new System.Drawing.Point(0, 124);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(75, 23);
            this.addButton.TabIndex = 1;
            this.addButton.Text = "Add";
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // removeButton
            // 
            this.removeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.removeButton.Location = new System.Drawing.Point(75, 124);
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new System.Drawing.Size(75, 23);
            this.removeButton.TabIndex = 2;
            this.removeButton.Text = "Remove";
            this.removeButton.UseVisualStyleBackColor = true;
            this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
            // 
            // EditableListbox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.removeButton);
            this.Controls.Add(this.addButton);
            this.Controls.Add(this.listBox);
            this.Name = "EditableListbox";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListBox listBox;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.Button removeButton;

        #region Mapping List Elements

        protected IList<T> List;

        public int Count {
            get { return List.Count; }
        }

        public event Action<T> SelectedItemChanged;

        private bool SelectNewlyAddedItem = true;

        public int SelectedIndex {
            get {
                return listBox.SelectedIndex;
            }
            set {
                listBox.SelectedIndex = value;
            }
        }

        public T SelectedItem {
            get {
                if (SelectedIndex == -1) {
                    return null;
                }
                else {
                    return List[SelectedIndex];
                }
            }
            set {
                if (value == null) {
                    SelectedIndex = -1;
                    return;
                }
                SelectedIndex = List.IndexOf(value);
            }
        }

        public float FontSize {
            get { return listBox.Font.SizeInPoints; }
            set { listBox.Font = new System.Drawing.Font(listBox.Font.FontFamily, value); }
        }

        public EditableListbox() {
            InitializeComponent();
        }

        /// <summary>
        /// This class assumes that the bound property will hold a list of elements type T.
        /// That means (for example) that if you bind a Configuration, T will be its fronts.
        /// </summary>
        public void ChangeBindingTo(object obj, string listProperty) {
            ObjectDataBinding binding = new ObjectDataBinding(listProperty, obj);

            List = binding.GetValue<IList<T>>();

            Rebuild();
        }

        public void Rebuild() {
            listBox.BeginUpdate();
            listBox.Items.Clear();

            foreach (T item in List) {
                listBox.Items.Add(item);
            }

            listBox.EndUpdate();
        }

        public virtual T CreateNewItem() {
            return new T();
        }

        private void addButton_Click(object sender, EventArgs e) {
            T newItem = CreateNewItem();
            if (newItem == null)
                return;
            List.Add(newItem);
            Rebuild();

            if (SelectNewlyAddedItem)
                SelectedItem = newItem;
        }


        private void removeButton_Click(object sender, EventArgs e) {
            if (SelectedIndex != -1 && SelectedIndex < listBox.Items.Count) {
                List.RemoveAt(SelectedIndex);
                Rebuild();
            }
        }

        private void listBox_SelectedIndexChanged(object sender, EventArgs e) {
            removeButton.Enabled = SelectedIndex != -1;
            if (SelectedItemChanged != null)
                SelectedItemChanged(SelectedItem);
        }

        private void listBox_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Delete) {
                removeButton_Click(sender, EventArgs.Empty);
            }
        }

        #endregion

    }
}
