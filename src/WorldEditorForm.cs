/*
 * Editor window that holds one world through the WorldManager in bg, shows it in a render view
 * with a sidebar, and passes it to the show's environment. The constructor needs its order: the
 * context first, then the designer controls, then bg and its ActionProcessed handler, then a blank
 * world, and the free camera last. Every world or terrain change runs SetWorld, then SetTerrain,
 * then SetEnvironment on the show. Closing only hides the form and stops bg's thread. The menu
 * items call SetWorld or bg.Save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using ZalraLix;
using ZalraLix.Graphics.Terrain;
using ZalraLix.UI;
using ZalraLix.UI.WorldEditor;
using ZalraLix.World;
using ZalraLix.Graphics;
using ZalraLix.Camera_System;
using ZalraLix.UI.GenericUI;
using ZalraLix.Videoexport;

/// <summary>
/// As a CameraTarget it hands the show and its render surface to code that needs them, through
/// GetShow and GetRenderControl.
/// </summary>
sealed class WorldEditorForm : Form, CameraTarget
{
    /// <summary>
    /// The current world is stored in bg.PrivateWorld, not on this form, and GetWorld and SetWorld
    /// read and write it there.
    /// </summary>
    private readonly WorldManager bg;
    /// <summary>
    /// One environment instance is reused for every world. The ActionProcessed handler swaps its
    /// World, and it is passed to SetEnvironment again after each terrain change.
    /// </summary>
    FWEnvironment environment = new FWEnvironment { AmbientLight = 0.9f };
    private ShortcutFilter shortcutFilter;
    private FireworkShow context;

    // Required designer variable.
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.SplitContainer splitContainerMain;
    private System.Windows.Forms.SplitContainer splitContainerSidebar;
    private System.Windows.Forms.GroupBox groupBoxCamera;
    private System.Windows.Forms.TabControl tabControl;
    private System.Windows.Forms.TabPage tabWorldEditor;
    private ZalraLix.UI.WorldEditor.WorldEditorSidebar worldEditorSidebar;
    private System.Windows.Forms.MenuStrip menuStrip;
    private System.Windows.Forms.ToolStripMenuItem menuFile;
    private System.Windows.Forms.ToolStripMenuItem menuImportWorld;
    private System.Windows.Forms.ToolStripMenuItem menuSaveWorld;
    private System.Windows.Forms.ToolStripMenuItem menuClose;
    public ZalraLix.UI.RenderingControl RenderView;
    private System.Windows.Forms.ToolStripMenuItem menuCreateNewWorld;
    private CameraSettingsPanel cameraSettingsPanel;
    private System.Windows.Forms.TabPage tabTerrainGen;
    private ZalraLix.World.GenerateTerrainControl genTerrainControl;

    /// <summary>
    /// Order matters here: SetWorld below ends in GetContext().SetEnvironment, so the
    /// context must be set first and bg must exist first.
    /// </summary>
    public WorldEditorForm(FireworkShow context)
    {
        SetContext(context);

        InitializeComponent();

        this.Icon = ImageResources.IconResource01();
        shortcutFilter = new ShortcutFilter(this);

        // The handler is attached before SetWorld so the first world already reaches the sidebar
        // and the environment.
        bg = new WorldManager(WorldLibrary);
        // Runs on each world that bg reports. It shows the world in the sidebar, makes it the
        // environment's world and pushes the environment to the show.
        bg.ActionProcessed += (w) =>
            {
                worldEditorSidebar.ShowWorld(w);
                environment.World = w;

                GetContext().SetEnvironment(environment);
            };
        // Starts with a blank world so GetWorld never returns the unset value once construction is
        // done.
        SetWorld(new FWWorld());

        worldEditorSidebar.LoadModelLibrary(ModelLibrary);

        // frCam is assigned only after SetWorld, which is why UpdateFrame checks it for null.
        frCam = new FreeCamera();
        // The panel is bound to this form and to the camera just created.
        cameraSettingsPanel.Bind(frCam, this);

        // The terrain tab is built by the designer and then taken out, so genTerrainControl exists
        // but is not shown.
        tabControl.RemovePage(tabTerrainGen);

        // Shortcut keys are set here in code rather than in InitializeComponent.
        menuSaveWorld.ShortcutKeys = Keys.Control|Keys.S;
        menuImportWorld.ShortcutKeys = Keys.Control|Keys.O;
    }

    /// <summary>
    /// returns the static instance of the world repository.
    /// </summary>
    static WorldRepository WorldLibrary
    {
        get
        {
            return WorldRepository.GetInstance();
        }
    }
    static ModelLibrary ModelLibrary
    {
        get
        {
            return ModelLibrary.Instance;
        }
    }

    public FireworkShow GetContext()
    {
        return context;
    }
    public void SetContext(FireworkShow value)
    {
        context = value;
    }
    /// <summary>
    /// Returns the inner control of RenderView, not RenderView itself, so mouse handlers attach to
    /// the drawing surface.
    /// </summary>
    public Control GetRenderControl()
    {
        return RenderView.RenderControl;
    }
    public Form Me
    {
        get
        {
            return this;
        }
    }
    /// <summary>
    /// Returns the same object as GetContext.
    /// </summary>
    public FireworkShow GetShow()
    {
        return GetContext();
    }

    /// <summary>
    /// Replaces the whole terrain of the current world with one built from the current parameters,
    /// then relights.
    /// </summary>
    private void GenerateTerrain()
    {
        // The parameters start at the designer values: frequency 1, height 120, 3 octaves,
        // persistence 0.65 and power-two size 10.
        SetTerrain(FWWorldTerrain.CreateFromParams(genTerrainControl.Params));
    }
    /// <summary>
    /// Lighting is recomputed on every terrain change, so a new terrain is never shown with the old
    /// lighting.
    /// </summary>
    private void SetTerrain(FWWorldTerrain ter)
    {
        // The terrain is set on bg's current world.
        GetWorld().Terrain = ter;
        GetContext().SetEnvironment(environment);
    }
    /// <summary>
    /// Gets the current World
    /// </summary>
    public FWWorld GetWorld()
    {
        return bg.PrivateWorld;
    }
    /// <summary>
    /// Sets the current World
    /// </summary>
    public void SetWorld(FWWorld value)
    {
        // The new world replaces the one held by bg, and GetWorld returns it from then on.
        bg.PrivateWorld = value;
        // A read-only world gets a fresh identifier, so saving it stores a new entry instead of
        // writing over the read-only one.
        if(GetWorld().ReadOnly)
            GetWorld().Identifier = new WorldIdentifier();

        // SetTerrain gets the world's own terrain back, so its only effect here is the
        // SetEnvironment call. This method does not set environment.World itself.
        SetTerrain(GetWorld().Terrain);
    }

    /// <summary>
    /// No idle work is done.
    /// </summary>
    public void OnIdle()
    {
    }

    /// <summary>
    /// Input only moves the free camera once it exists; before that, calls do nothing.
    /// </summary>
    public void UpdateFrame()
    {
        if(frCam != null)
        {
            // Reads the show's key state once per frame.
            frCam.ProcessInput(GetContext().GetInput().KeyState);
        }
    }

    #region FormClosing
    /// <summary>
    /// The close is always cancelled and the form only hidden, so the same instance is shown again
    /// later; bg's thread is still stopped on every close.
    /// </summary>
    protected override void OnClosing(CancelEventArgs e)
    {
        base.OnClosing (e);
        // The thread is stopped even though the form survives for reuse.
        bg.CloseThread();
        e.Cancel = true; // cancels close - we hide it instead, for reusability

        this.Hide();
    }
    #endregion

    #region Just Window Handling
    private void FileMenu_Click(object sender, EventArgs e)
    {
    }
    private void Close_Click(object sender, EventArgs e)
    {
        // This goes through OnClosing, so the menu item hides the form and does not destroy it.
        this.Close();
    }
    #endregion
    #region World Levels
    #region Group 1 - State Changes
    private void NewBlankWorldMenu_Click(object sender, EventArgs e)
    {
        // Replaces the current world without saving it first.
        SetWorld(new FWWorld());
    }
    /// <summary>
    /// The popup is disposed even if SetWorld throws; the world changes only on OK.
    /// </summary>
    private void ImportWorldMenu_Click(object sender, EventArgs e)
    {
        WorldLibraryPopup popup = new WorldLibraryPopup(WorldLibrary.Items);
        try
        {
            DialogResult result = popup.ShowDialog();
            if (result == DialogResult.OK)
            {
                // A world picked from the library may be read-only, and SetWorld then gives it a
                // new identifier.
                SetWorld(popup.SelectedItem);
            }
        }
        finally {
            if (popup != null)
                ((IDisposable)popup).Dispose();
        }
    }
    #endregion
    #region Save/Export
    private void SaveMenu_Click(object sender, EventArgs e)
    {
        // Saving goes through bg with false as its argument.
        bg.Save(false);
    }
    #endregion

    #endregion

    /// <summary>
    /// Stays null until the end of the constructor.
    /// </summary>
    FreeCamera frCam;

    /// <summary>
    /// bg is disposed whether or not disposing is true, unlike the designer components.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        // Disposed after the designer components and before the base form.
        bg.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the layout: the render view on the left, and a sidebar on the right with the tabs
    /// above and the camera group below. Both split containers fix Panel2, so the sidebar parts
    /// keep their size when the window is resized. The window opens maximized and AutoScaleMode is
    /// None.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorldEditorForm));
        ZalraLix.Graphics.Terrain.TerrainGenParams terrainGenParams1 = new ZalraLix.Graphics.Terrain.TerrainGenParams();
        this.splitContainerMain = new System.Windows.Forms.SplitContainer();
        this.RenderView = new ZalraLix.UI.RenderingControl();
        this.splitContainerSidebar = new System.Windows.Forms.SplitContainer();
        this.tabControl = new System.Windows.Forms.TabControl();
        this.tabWorldEditor = new System.Windows.Forms.TabPage();
        this.worldEditorSidebar = new ZalraLix.UI.WorldEditor.WorldEditorSidebar();
        this.tabTerrainGen = new System.Windows.Forms.TabPage();
        this.genTerrainControl = new ZalraLix.World.GenerateTerrainControl();
        this.groupBoxCamera = new System.Windows.Forms.GroupBox();
        this.cameraSettingsPanel = new CameraSettingsPanel();
        this.menuStrip = new System.Windows.Forms.MenuStrip();
        this.menuFile = new System.Windows.Forms.ToolStripMenuItem();
        this.menuCreateNewWorld = new System.Windows.Forms.ToolStripMenuItem();
        this.menuImportWorld = new System.Windows.Forms.ToolStripMenuItem();
        this.menuSaveWorld = new System.Windows.Forms.ToolStripMenuItem();
        this.menuClose = new System.Windows.Forms.ToolStripMenuItem();
        this.splitContainerMain.Panel1.SuspendLayout();
        this.splitContainerMain.Panel2.SuspendLayout();
        this.splitContainerMain.SuspendLayout();
        this.splitContainerSidebar.Panel1.SuspendLayout();
        this.splitContainerSidebar.Panel2.SuspendLayout();
        this.splitContainerSidebar.SuspendLayout();
        this.tabControl.SuspendLayout();
        this.tabWorldEditor.SuspendLayout();
        this.tabTerrainGen.SuspendLayout();
        this.groupBoxCamera.SuspendLayout();
        this.menuStrip.SuspendLayout();
        this.SuspendLayout();
        // 
        // splitContainerMain
        // 
        resources.ApplyResources(this.splitContainerMain, ResourceStrings.DecodeString(-412338126));
        this.splitContainerMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
        this.splitContainerMain.Name = ResourceStrings.DecodeString(-412338126);
        // 
        // splitContainerMain.Panel1
        // 
        resources.ApplyResources(this.splitContainerMain.Panel1, ResourceStrings.DecodeString(-412233498));
        this.splitContainerMain.Panel1.Controls.Add(this.RenderView);
        // 
        // splitContainerMain.Panel2
        // 
        resources.ApplyResources(this.splitContainerMain.Panel2, ResourceStrings.DecodeString(-412233589));
        this.splitContainerMain.Panel2.Controls.Add(this.splitContainerSidebar);
        // 
        // RenderView
        // 
        resources.ApplyResources(this.RenderView, ResourceStrings.DecodeString(-412233556));
        this.RenderView.Name = ResourceStrings.DecodeString(-412233556);
        // 
        // splitContainerSidebar
        // 
        resources.ApplyResources(this.splitContainerSidebar, ResourceStrings.DecodeString(-412233543));
        this.splitContainerSidebar.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
        this.splitContainerSidebar.Name = ResourceStrings.DecodeString(-412233543);
        // 
        // splitContainerSidebar.Panel1
        // 
        resources.ApplyResources(this.splitContainerSidebar.Panel1, ResourceStrings.DecodeString(-412232893));
        this.splitContainerSidebar.Panel1.Controls.Add(this.tabControl);
        // 
        // splitContainerSidebar.Panel2
        // 
        resources.ApplyResources(this.splitContainerSidebar.Panel2, ResourceStrings.DecodeString(-412232860));
        this.splitContainerSidebar.Panel2.Controls.Add(this.groupBoxCamera);
        // 
        // tabControl
        // 
        resources.ApplyResources(this.tabControl, ResourceStrings.DecodeString(-412232951));
        this.tabControl.Controls.Add(this.tabWorldEditor);
        this.tabControl.Controls.Add(this.tabTerrainGen);
        this.tabControl.Name = ResourceStrings.DecodeString(-412232951);
        this.tabControl.SelectedIndex = 0;
        // 
        // tabWorldEditor
        // 
        resources.ApplyResources(this.tabWorldEditor, ResourceStrings.DecodeString(-412232937));
        this.tabWorldEditor.Controls.Add(this.worldEditorSidebar);
        this.tabWorldEditor.Name = ResourceStrings.DecodeString(-412232937);
        this.tabWorldEditor.UseVisualStyleBackColor = true;
        // 
        // worldEditorSidebar
        // 
        resources.ApplyResources(this.worldEditorSidebar, ResourceStrings.DecodeString(-412232928));
        this.worldEditorSidebar.Name = ResourceStrings.DecodeString(-412232928);
        // 
        // tabTerrainGen
        // 
        resources.ApplyResources(this.tabTerrainGen, ResourceStrings.DecodeString(-412232762));
        this.tabTerrainGen.Controls.Add(this.genTerrainControl);
        this.tabTerrainGen.Name = ResourceStrings.DecodeString(-412232762);
        this.tabTerrainGen.UseVisualStyleBackColor = true;
        // 
        // genTerrainControl
        // 
        resources.ApplyResources(this.genTerrainControl, ResourceStrings.DecodeString(-412232749));
        this.genTerrainControl.Name = ResourceStrings.DecodeString(-412232749);
        terrainGenParams1.Frequency = 1F;
        terrainGenParams1.Height = 120F;
        terrainGenParams1.Octaves = 3;
        terrainGenParams1.Persistence = 0.65F;
        terrainGenParams1.PowerTwoSize = 10F;
        this.genTerrainControl.Params = terrainGenParams1;
        this.genTerrainControl.GeneratePressed += new System.Action(this.GenerateTerrain);
        // 
        // groupBoxCamera
        // 
        resources.ApplyResources(this.groupBoxCamera, ResourceStrings.DecodeString(-412349934));
        this.groupBoxCamera.Controls.Add(this.cameraSettingsPanel);
        this.groupBoxCamera.Name = ResourceStrings.DecodeString(-412349934);
        this.groupBoxCamera.TabStop = false;
        // 
        // cameraSettingsPanel
        // 
        resources.ApplyResources(this.cameraSettingsPanel, ResourceStrings.DecodeString(-412232715));
        this.cameraSettingsPanel.Name = ResourceStrings.DecodeString(-412232715);
        // 
        // menuStrip
        // 
        resources.ApplyResources(this.menuStrip, ResourceStrings.DecodeString(-412292002));
        this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.menuFile});
        this.menuStrip.Name = ResourceStrings.DecodeString(-412292002);
        // 
        // menuFile
        // 
        resources.ApplyResources(this.menuFile, ResourceStrings.DecodeString(-412338263));
        this.menuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.menuCreateNewWorld,
        this.menuImportWorld,
        this.menuSaveWorld,
        this.menuClose});
        this.menuFile.Name = ResourceStrings.DecodeString(-412338263);
        this.menuFile.Click += new System.EventHandler(this.FileMenu_Click);
        // 
        // menuCreateNewWorld
        // 
        resources.ApplyResources(this.menuCreateNewWorld, ResourceStrings.DecodeString(-412295177));
        this.menuCreateNewWorld.Name = ResourceStrings.DecodeString(-412295177);
        this.menuCreateNewWorld.Click += new System.EventHandler(this.NewBlankWorldMenu_Click);
        // 
        // menuImportWorld
        // 
        resources.ApplyResources(this.menuImportWorld, ResourceStrings.DecodeString(-412232803));
        this.menuImportWorld.Name = ResourceStrings.DecodeString(-412232803);
        this.menuImportWorld.Click += new System.EventHandler(this.ImportWorldMenu_Click);
        // 
        // menuSaveWorld
        // 
        resources.ApplyResources(this.menuSaveWorld, ResourceStrings.DecodeString(-412232776));
        this.menuSaveWorld.Name = ResourceStrings.DecodeString(-412232776);
        this.menuSaveWorld.Click += new System.EventHandler(this.SaveMenu_Click);
        // 
        // menuClose
        // 
        resources.ApplyResources(this.menuClose, ResourceStrings.DecodeString(-412233129));
        this.menuClose.Name = ResourceStrings.DecodeString(-412233129);
        this.menuClose.Click += new System.EventHandler(this.Close_Click);
        // 
        // WorldEditorForm
        // 
        resources.ApplyResources(this, ResourceStrings.DecodeString(-412291851));
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        this.Controls.Add(this.splitContainerMain);
        this.Controls.Add(this.menuStrip);
        this.MainMenuStrip = this.menuStrip;
        this.Name = ResourceStrings.DecodeString(-412233104);
        this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
        this.splitContainerMain.Panel1.ResumeLayout(false);
        this.splitContainerMain.Panel2.ResumeLayout(false);
        this.splitContainerMain.ResumeLayout(false);
        this.splitContainerSidebar.Panel1.ResumeLayout(false);
        this.splitContainerSidebar.Panel2.ResumeLayout(false);
        this.splitContainerSidebar.ResumeLayout(false);
        this.tabControl.ResumeLayout(false);
        this.tabWorldEditor.ResumeLayout(false);
        this.tabTerrainGen.ResumeLayout(false);
        this.tabTerrainGen.PerformLayout();
        this.groupBoxCamera.ResumeLayout(false);
        this.menuStrip.ResumeLayout(false);
        this.menuStrip.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
