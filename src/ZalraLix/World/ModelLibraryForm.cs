/*
 * Lets the user pick a WorldObject from a ModelLibraryControl and import new models into the
 * library. Selecting an item in the list sets DialogResult to OK, which closes the modal form; the
 * caller then reads SelectedItem. The import button accepts only .zip and .7z files: it extracts
 * the archive into a fresh folder under the user models path chosen by AdjustForDuplicateFolders,
 * then loads each model that AssimpLoader finds there. If none load, the folder is deleted;
 * otherwise the models are added to ModelLibrary and the list is refreshed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using ZalraLix.Serialization;
using System.ComponentModel.Design;
using SlimEngineAssimp;
using SlimEngine;

namespace ZalraLix.World
{
    public class ModelLibraryForm : UI.ZalraLixPopup
    {
        private IContainer components;
        private ModelLibraryControl list;
        private Button btnCancel;
        private Button btnOk;
        private Button button1;
        private OpenFileDialog openFileDialog1;
        private LinkLabel linkInfoCreateModels;
        private LinkLabel llAssimpLicense;
        
        public ModelLibraryForm()
        {
            InitializeComponent();

            // Fills the list before the form is shown, so existing library models are visible at
            // once.
            list.RefreshItems();

            // Non-archive entries can be chosen here, but the import handler rejects them with a
            // message and only extracts .zip and .7z files.
            openFileDialog1.Filter = "3D Models (3D Studio, Wavefront, COLLADA)|*.3ds;*.obj;*.dae|3D Studio|*.3ds|Wavefront|*.obj|COLLADA|*.dae|3D models zipped|*.zip;*.7z";
        }

        private void button1_Click(object sender, EventArgs e)
        {

        }


        private void btnOk_Click(object sender, EventArgs e)
        {
            // This handler is bound to btnCancel's Click; setting DialogResult on a modal form
            // closes it.
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Passes the list's selection through; callers read it after ShowDialog returns OK.
        /// </summary>
        public WorldObject SelectedItem
        {
            get
            {
                return list.SelectedItem;
            }
        }

        /// <summary>
        /// Returns the first folder under installPath named modelName, or modelName_2, modelName_3
        /// and so on, that is missing or holds no files or folders. installPath is joined by plain
        /// concatenation, so it must end with a separator.
        /// </summary>
        private string AdjustForDuplicateFolders(string installPath, string modelName, int duplicateCounter)
        {
            if (!Directory.Exists(installPath)) Directory.CreateDirectory(installPath);

            string appendix = String.Empty;
            // Example: for modelName "tree", counter 1 gives "tree"; if that folder has entries,
            // the next call tries "tree_2", then "tree_3", and so on.
            if (duplicateCounter > 1)
            {
                appendix = "_" + duplicateCounter.ToString();
            }

            string proposedPath = installPath + modelName + appendix;

            // Only a folder with no files and no subfolders counts as empty and is reused.
            if (!Directory.Exists(proposedPath)// Path is okay if it does not exist
                || Directory.GetFileSystemEntries(proposedPath).Length == 0)   // or if it does not contain anything anyway
            {
                return proposedPath;
            }

            //recursively go up if path is taken.
            return AdjustForDuplicateFolders(installPath, modelName, duplicateCounter + 1);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Designer erzeugter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModelLibraryForm));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.list = new ZalraLix.World.ModelLibraryControl();
            this.button1 = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.linkInfoCreateModels = new System.Windows.Forms.LinkLabel();
            this.llAssimpLicense = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.button1_Click);
            // 
            // list
            // 
            resources.ApplyResources(this.list, "list");
            this.list.Cursor = System.Windows.Forms.Cursors.Hand;
            this.list.Name = "list";
            this.list.ItemSelected += new System.Action<ZalraLix.World.WorldObject>((a)=>
                {
                    if (this.list.SelectedItem != null)
                        this.DialogResult = DialogResult.OK;
                });
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler((a,e) =>
                {
                    if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        string targetName = openFileDialog1.FileName;
                        string modelName = Path.GetFileNameWithoutExtension(targetName);
                        if (modelName.Trim() == String.Empty) modelName = "[no name]";
                        string installPath = AdjustForDuplicateFolders(GlobalSettings.GetInstance().UserModelsPath, modelName, 1);
                        
                        string fileNameLower = this.openFileDialog1.FileName.ToLower();

                        if (fileNameLower.EndsWith(".zip") || fileNameLower.EndsWith(".7z")) //it is an archive file
                        {
                            ZipWrapper.Extract(targetName, installPath);
                        }
                        else
                        {
                            Dialogs.ShowBeep(Strings.vPFM_VYCDxQWgqnvxTLwpZCd5Jta18a2eAFeo);
                            return;
                        }

                        var objects = SlimEngine.AssimpLoader.Instance.FindModels(installPath);
                        var list = new List<AssimpModelData>();
                        foreach (var path in objects)
                        {
                            var obj = SlimEngine.AssimpLoader.Instance.Load(path);
                            if (obj != null) list.Add(obj);
                        }
                        
                        if (list.Count == 0) //no models found
                        {
                            Dialogs.ShowBeep(L.Loc(Strings.zYtXfTmr5PJyuv6KH_puxXH79NxLXt_s_), modelName);
                            try //try to remove directory that we created even though it does not contain anything
                            {
                                // To MAKE SURE we do not delete a directory that is less-specific than the tmp directory:
                                if (installPath.Contains(GlobalSettings.GetInstance().UserModelsPath))
                                {
                                    Directory.Delete(installPath, true);
                                }
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            ModelLibrary.Instance.AddModelsFromPath(installPath);
                            this.list.RefreshItems();
                        }
                    }
                });
            // 
            // openFileDialog1
            // 
            resources.ApplyResources(this.openFileDialog1, "openFileDialog1");
            this.openFileDialog1.SupportMultiDottedExtensions = true;
            // 
            // linkInfoCreateModels
            // 
            resources.ApplyResources(this.linkInfoCreateModels, "linkInfoCreateModels");
            this.linkInfoCreateModels.Name = "linkInfoCreateModels";
            this.linkInfoCreateModels.TabStop = true;
            this.linkInfoCreateModels.Click += new System.EventHandler((q,w)=>
                {
                    SystemActions.OpenPath(Strings.lwkwgoTxuEvBNeBaWr7QWqVK, true);
                });
            // 
            // llAssimpLicense
            // 
            resources.ApplyResources(this.llAssimpLicense, "llAssimpLicense");
            this.llAssimpLicense.Name = "llAssimpLicense";
            this.llAssimpLicense.TabStop = true;
            this.llAssimpLicense.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler((q, w) =>
            {
                SystemActions.OpenPath(GlobalSettings.EditionTitle, true);
            });
            // 
            // ModelLibraryForm
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.llAssimpLicense);
            this.Controls.Add(this.linkInfoCreateModels);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.list);
            this.Name = "ModelLibraryForm";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
