/*
 * A user control where the user picks what kind of cue to add: five buttons drive a hidden list
 * box, and its selection handler collects the extra data each type needs. Firework types open the
 * effect library popup and store the chosen effect and override; music opens a file dialog and
 * stores the filename. Each completed choice raises CueTypeSelected, after which the host can call
 * CreateCue to build a cue from the current index and stored data. Init must supply the popup
 * before a firework button is used. The file also holds a link label that opens a decoded address
 * when clicked.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using System.Windows.Forms;
using ZalraLix;
using SlimEngine;
using ZalraLix.Effects;
using ZalraLix.Choreography_Data_Model;

namespace ZalraLix.UI
{
	internal class ToolBox : UserControl
	{
		#region events
		/// <summary>
		/// Private backing delegate; the public event only forwards add and remove to it, so
		/// OnCueTypeSelected can test and invoke it directly.
		/// </summary>
		private event Action cueTypeSelected;

		public event Action CueTypeSelected
		{
			add { cueTypeSelected += value; }
			remove { cueTypeSelected -= value; }
		}
		#endregion

        public EditorHost Manager { get; set; }

        /// <summary>
        /// False after "&lt;None&gt;", because the selection handler resets the index to -1.
        /// </summary>
        public bool NewItemSelected
        {
            get {
                return listbox.SelectedIndex!=-1;
            }
        }
        #region Fields
      
        private string musicFilename;
        private Effect_Editing.EffectLibraryPopup effectLibraryPopup;
        #endregion

        #region Constructor
        public ToolBox()
		{
			InitializeComponent();

			// The order here is the index contract: CreateCue, the two Popup checks, the shortcuts
			// and the buttons all use these positions (0 single, 1 stepper, 2 battery, 3 music, 4
			// camera, 5 none).
			String[] pyroArt = new string[] {"Single Firework (CTRL+1)", "Stepper (CTRL+2)", "Battery (CTRL+3)", "Music", "Camera Move (CTRL+4)", "<None> (CTRL+5)"};
            for (int i = 0; i < pyroArt.Length; i++)
            {
                listbox.Items.Add (pyroArt[i]);
            }

            for (int x = 0; x < Controls.Count; x++)
                if (Controls[x] is Button)
                    ((Button)Controls[x]).Click += new EventHandler(any_Button_Click);
        }
        #endregion

        #region Methods
        private void any_Button_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Must run before a single firework, stepper or battery entry is selected, because the
        /// selection handler opens this popup.
        /// </summary>
        public void Init(Effect_Editing.EffectLibraryPopup libraryPopup)
        {
            this.effectLibraryPopup = libraryPopup;
        }
        public bool SelectItem(int index)
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Only plain Ctrl is accepted, so Ctrl+Shift combinations fall through. CTRL+4 maps to
        /// index 4 (camera) because music at index 3 has no shortcut, as the list labels show.
        /// </summary>
        internal void OnKeyDown(object sender, KeyEventArgs args)
        {
            if (args.Modifiers != Keys.Control)
                return;
            switch (args.KeyCode)
            {
                case Keys.D1:
                    this.SelectItem(0);
                    break;
                case Keys.D2:
                    this.SelectItem(1);
                    break;
                case Keys.D3:
                    this.SelectItem(2);
                    break;
                case Keys.D4:
                    this.SelectItem(4);
                    break;
                case Keys.D5:
                    this.SelectItem(5);
                    break;
            }
        }

        /// <summary>
        /// Returns null when nothing or "&lt;None&gt;" is selected, or when the chosen type still
        /// lacks an effect or a music file. The firework types read Manager.Library, so Manager
        /// must be set first.
        /// </summary>
        public Cue CreateCue()
        {
            switch (listbox.SelectedIndex)
            {
                case 0: return CreateSingleFirework();
                case 1: return CreateStepper();
                case 2: return CreateBattery();
                case 3: return CreateMusic();
                case 4: return CreateCamera();
                default:
                    return null;
            }
        }

        private ZalraLix.Cue CreateCamera()
        {
            return new CameraMove();
        }

        /// <summary>
        /// Indices 0 to 2 are the cue types that need an effect from the library popup.
        /// </summary>
        bool PopupFireworkSelection(int selectedIndex)
        {
            return selectedIndex == 0 || selectedIndex == 1 || selectedIndex == 2;
        }

        bool PopupMusicSelection(int selectedIndex)
        {
            return selectedIndex == 3;
        }

        /// <summary>
        /// The effect and override are shared by all three firework types. For example, choosing
        /// effect E for Single Firework and then cancelling the dialog after clicking Battery
        /// leaves index 2 with E still stored, so this returns a Battery built from E.
        /// </summary>
        private Cue CreateBattery()
        {
            if (selectedEffect != null)
            {
                return new Battery(this.Manager.Library, selectedEffect, selectedOverride);
            }
            return null;
        }
        private Cue CreateStepper()
        {
            if (selectedEffect != null)
            {
                return new Stepper(this.Manager.Library, selectedEffect, selectedOverride);
            }
            return null;
        }



        /// <summary>
        /// Set only when the effect dialog returns OK. A cancelled dialog keeps the previous effect
        /// and override.
        /// </summary>
        EffectIdentifier selectedEffect;
        /// <summary>
        /// Copied from the popup together with selectedEffect and passed unchanged to whichever
        /// firework cue is created.
        /// </summary>
        ZalraLix.Override selectedOverride;

        private Cue CreateSingleFirework()
        {
            if (selectedEffect != null)
            {
                return new FireworkCue(selectedEffect, selectedOverride, this.Manager.Library);
            }
            return null;
        }

        /// <summary>
        /// musicFilename stays null until the music dialog first returns OK, then keeps the last
        /// accepted file for later music cues.
        /// </summary>
        private ZalraLix.Cue CreateMusic()
        {
            if (musicFilename == null)
                return null;

            return new MusicCue(musicFilename);
        }

        private void listbox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // "<None>" is not a cue type. Selecting it clears the selection, which re-enters this
            // handler with -1.
            if (listbox.SelectedIndex == 5)
            {
                this.listbox.SelectedIndex = -1;
            }
            // After the reset above the index is -1, so no dialog opens. The nested call has
            // already raised CueTypeSelected, and this pass raises it a second time at the end.
            if (PopupFireworkSelection(listbox.SelectedIndex))
            {
                // On cancel neither the stored effect nor CueTypeSelected changes, but the list
                // keeps the new index.
                if (effectLibraryPopup.ShowDialog("Select an Effect", true, true) == DialogResult.OK)
                {
                    selectedEffect = effectLibraryPopup.SelectedEffect;
                    selectedOverride = effectLibraryPopup.SelectedOverride;

                    OnCueTypeSelected();
                }
                // Returning here keeps the final OnCueTypeSelected call from firing when the
                // dialog was cancelled.
                return;
            }
            if (PopupMusicSelection(listbox.SelectedIndex))
            {
                if (openMusicDialog.ShowDialog() == DialogResult.OK)
                {
                    musicFilename = openMusicDialog.FileName;
                    OnCueTypeSelected();
                }
                 return;
            }
            // Reached for camera move and for a cleared selection, since neither needs a dialog.
            OnCueTypeSelected();
            
            
        }

        /// <summary>
        /// The null check covers the case where nothing has subscribed yet.
        /// </summary>
        void OnCueTypeSelected()
        {
            if (cueTypeSelected != null)
                cueTypeSelected();
        }

        private void button1_Click(object sender, EventArgs e)
        {

        }

        private void listbox_MouseClick(object sender, MouseEventArgs e)
        {

        }

        #region Buttons




        /// <summary>
        /// The list is hidden, so the buttons drive it. Clearing first makes a repeat click on the
        /// same button change the index again and reopen the dialog. The -1 step also raises
        /// CueTypeSelected.
        /// </summary>
        private void button1_Click_1(object sender, EventArgs e)
        {
            listbox.SelectedIndex = -1;
            this.listbox.SelectedIndex = 0;
        }


        /// <summary>
        /// Index 2 is Battery; the -1 step works the same way as in button1_Click_1.
        /// </summary>
        private void batt_Click(object sender, EventArgs e)
        {
            listbox.SelectedIndex = -1;
            this.listbox.SelectedIndex = 2;
        }

        /// <summary>
        /// Index 1 is Stepper.
        /// </summary>
        private void stepper_Click(object sender, EventArgs e)
        {
            listbox.SelectedIndex = -1;
            this.listbox.SelectedIndex = 1;
        }

        /// <summary>
        /// Index 3 is Music, which opens the file dialog rather than the effect popup.
        /// </summary>
        private void music_Click(object sender, EventArgs e)
        {
            listbox.SelectedIndex = -1;
            this.listbox.SelectedIndex = 3;
        }

        /// <summary>
        /// Index 4 is Camera Move, which needs no dialog, so both steps raise CueTypeSelected
        /// directly.
        /// </summary>
        private void camMove_Click(object sender, EventArgs e)
        {
            listbox.SelectedIndex = -1;
            this.listbox.SelectedIndex = 4;
        }
        #endregion

        private void ToolBox_Load(object sender, EventArgs e)
        {

        }

        #region Designer
        /// <summary>
        /// Designer container; Dispose releases it only when disposing is true and it was created.
        /// </summary>
        private IContainer components = null;
        /// <summary>
        /// Hidden list whose SelectedIndex holds the current cue type for CreateCue and
        /// NewItemSelected.
        /// </summary>
        private ListBox listbox;
        private OpenFileDialog openMusicDialog;
        private Button single;
        private Button stepper;
        private Button batt;
        private Button music;
        private Button camMove;
        private GroupBox groupBox1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Must run before the constructor fills the list, because it creates the list box. The
        /// list is made invisible, the five buttons are placed inside the "Add..." group box, and
        /// each button is wired to the click handler that sets its index.
        /// </summary>
        private void InitializeComponent()
        {
            this.listbox = new ListBox();
            this.openMusicDialog = new OpenFileDialog();
            this.camMove = new Button();
            this.music = new Button();
            this.batt = new Button();
            this.stepper = new Button();
            this.single = new Button();
            this.groupBox1 = new GroupBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // listbox
            // 
            this.listbox.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.listbox.FormattingEnabled = true;
            this.listbox.ItemHeight = 16;
            this.listbox.Location = new Point(240, 254);
            this.listbox.Name = "listbox";
            this.listbox.Size = new Size(18, 4);
            this.listbox.TabIndex = 0;
            this.listbox.Visible = false;
            this.listbox.MouseClick += new MouseEventHandler(this.listbox_MouseClick);
            this.listbox.SelectedIndexChanged += new EventHandler(this.listbox_SelectedIndexChanged);
            // 
            // openMusicDialog
            // 
            this.openMusicDialog.AddExtension = false;
            this.openMusicDialog.Filter = "Sound files|*.wav;*.mp3;*.ogg;*.aiff;*.mp2;*.mp1";
            this.openMusicDialog.Title = "Open Music";
            // 
            // camMove
            // 
            this.camMove.Image = (Image)ImageResources.GetResourceManager().GetObject("cam_lgpl_crystal_26");
            this.camMove.ImageAlign = ContentAlignment.MiddleLeft;
            this.camMove.Location = new Point(83, 133);
            this.camMove.Name = "camMove";
            this.camMove.Size = new Size(113, 32);
            this.camMove.TabIndex = 5;
            this.camMove.Text = "Camera Move";
            this.camMove.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.camMove.UseVisualStyleBackColor = true;
            this.camMove.Click += new EventHandler(this.camMove_Click);
            // 
            // music
            // 
            this.music.Image = (Image)ImageResources.GetResourceManager().GetObject("knotify_lgpl_crystal");
            this.music.ImageAlign = ContentAlignment.MiddleLeft;
            this.music.Location = new Point(6, 133);
            this.music.Name = "music";
            this.music.Size = new Size(71, 32);
            this.music.TabIndex = 4;
            this.music.Text = "Music";
            this.music.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.music.UseVisualStyleBackColor = true;
            this.music.Click += new EventHandler(this.music_Click);
            // 
            // batt
            // 
            this.batt.Image = (Image)ImageResources.GetResourceManager().GetObject("battery_22");
            this.batt.ImageAlign = ContentAlignment.MiddleLeft;
            this.batt.Location = new Point(6, 57);
            this.batt.Name = "batt";
            this.batt.Size = new Size(190, 32);
            this.batt.TabIndex = 3;
            this.batt.Text = "Battery";
            this.batt.UseVisualStyleBackColor = true;
            this.batt.Click += new EventHandler(this.batt_Click);
            // 
            // stepper
            // 
            this.stepper.Image = (Image)ImageResources.GetResourceManager().GetObject("stepper_22");
            this.stepper.ImageAlign = ContentAlignment.MiddleLeft;
            this.stepper.Location = new Point(6, 95);
            this.stepper.Name = "stepper";
            this.stepper.Size = new Size(190, 32);
            this.stepper.TabIndex = 2;
            this.stepper.Text = "Stepper";
            this.stepper.UseVisualStyleBackColor = true;
            this.stepper.Click += new EventHandler(this.stepper_Click);
            // 
            // single
            // 
            this.single.Image = (Image)ImageResources.GetResourceManager().GetObject("peony_icon_22");
            this.single.ImageAlign = ContentAlignment.MiddleLeft;
            this.single.Location = new Point(6, 19);
            this.single.Name = "single";
            this.single.Size = new Size(190, 32);
            this.single.TabIndex = 1;
            this.single.Text = "Single Firework";
            this.single.UseVisualStyleBackColor = true;
            this.single.Click += new EventHandler(this.button1_Click_1);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.single);
            this.groupBox1.Controls.Add(this.stepper);
            this.groupBox1.Controls.Add(this.camMove);
            this.groupBox1.Controls.Add(this.batt);
            this.groupBox1.Controls.Add(this.music);
            this.groupBox1.Location = new Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(204, 174);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Add...";
            // 
            // ToolBox
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.listbox);
            this.Name = "ToolBox";
            this.Size = new Size(676, 304);
            this.Load += new EventHandler(this.ToolBox_Load);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }

    /// <summary>
    /// A link label with fixed text that opens an address when clicked.
    /// </summary>
    internal class BuyNowLink : LinkLabel
    {
        public BuyNowLink()
        {
            this.Text = "Get now!";
        }
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // base.OnClick runs first, so Click subscribers run before the link is opened; the
            // address comes from ResourceStrings.DecodeString.
            SystemActions.OpenLink(ResourceStrings.DecodeString(-412232020));
        }
    }
}
