namespace ZalraLix.UI
{
    partial class MainMenuDummyContainer_DONOTUSE
    {
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainMenuDummyContainer_DONOTUSE));
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.save1ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.save2ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.save3ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.generateVideoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.generateVideoBatchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.lastLoadedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lastLoadedToolStripMenuItemEmpty = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.quitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.simulatorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resimToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.oscilloscopeResolutionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cueRasterizerSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.reverseSequenceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mirrorStepperToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mirrorRotationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alignStepperToMusicToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.shuffleSequenceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alignToMusicNowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.soundToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fireToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
            this.vstEnableFilterMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.displayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setFuseOffColorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setFuseOnColorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.YZAspectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setFuseBackgroundLinkLayoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
            this.viewFuseLibraryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.debugToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.timelineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.timelineVisibleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.FrameRulerVisibleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.timelineFineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.timelineNormalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.timelineExtremeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.timelineCosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.use3DToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ProteusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.HexRaysToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.LifeFormToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.makefileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.graphicsSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.updateXxxxxxxxxToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.detachedView2ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tip360ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tipStyleAuthenticBadogaruToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tipStylePinwheelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.boundsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.playStepperToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.getMusicToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showWaveformWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showWaveformHeatmapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.vstRunVstRackToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.useShadersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setOverlayColorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemColorSameAsFuseBG = new System.Windows.Forms.ToolStripMenuItem();
            this.VETimeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.reloadAllResourcesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.checkForUpdateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openLogFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.simulatorToolStripMenuItem,
            this.soundToolStripMenuItem,
            this.displayToolStripMenuItem,
            this.debugToolStripMenuItem,
            this.timelineToolStripMenuItem,
            this.use3DToolStripMenuItem,
            this.makefileToolStripMenuItem,
            this.helpToolStripMenuItem});
            resources.ApplyResources(this.menuStrip, "menuStrip");
            this.menuStrip.Name = "menuStrip";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.openToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.toolStripSeparator3,
            this.generateVideoToolStripMenuItem,
            this.generateVideoBatchToolStripMenuItem,
            this.toolStripSeparator1,
            this.lastLoadedToolStripMenuItem,
            this.lastLoadedToolStripMenuItemEmpty,
            this.toolStripSeparator8,
            this.quitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
            // 
            // newToolStripMenuItem
            // 
            resources.ApplyResources(this.newToolStripMenuItem, "newToolStripMenuItem");
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            // 
            // openToolStripMenuItem
            // 
            resources.ApplyResources(this.openToolStripMenuItem, "openToolStripMenuItem");
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.save1ToolStripMenuItem,
            this.save2ToolStripMenuItem,
            this.save3ToolStripMenuItem});
            resources.ApplyResources(this.saveToolStripMenuItem, "saveToolStripMenuItem");
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            // 
            // save1ToolStripMenuItem
            // 
            this.save1ToolStripMenuItem.Name = "save1ToolStripMenuItem";
            resources.ApplyResources(this.save1ToolStripMenuItem, "save1ToolStripMenuItem");
            // 
            // save2ToolStripMenuItem
            // 
            this.save2ToolStripMenuItem.Name = "save2ToolStripMenuItem";
            resources.ApplyResources(this.save2ToolStripMenuItem, "save2ToolStripMenuItem");
            // 
            // save3ToolStripMenuItem
            // 
            this.save3ToolStripMenuItem.Name = "save3ToolStripMenuItem";
            resources.ApplyResources(this.save3ToolStripMenuItem, "save3ToolStripMenuItem");
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // generateVideoToolStripMenuItem
            // 
            resources.ApplyResources(this.generateVideoToolStripMenuItem, "generateVideoToolStripMenuItem");
            this.generateVideoToolStripMenuItem.Name = "generateVideoToolStripMenuItem";
            // 
            // generateVideoBatchToolStripMenuItem
            // 
            resources.ApplyResources(this.generateVideoBatchToolStripMenuItem, "generateVideoBatchToolStripMenuItem");
            this.generateVideoBatchToolStripMenuItem.Name = "generateVideoBatchToolStripMenuItem";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // lastLoadedToolStripMenuItem
            // 
            resources.ApplyResources(this.lastLoadedToolStripMenuItem, "lastLoadedToolStripMenuItem");
            this.lastLoadedToolStripMenuItem.Name = "lastLoadedToolStripMenuItem";
            // 
            // lastLoadedToolStripMenuItemEmpty
            // 
            resources.ApplyResources(this.lastLoadedToolStripMenuItemEmpty, "lastLoadedToolStripMenuItemEmpty");
            this.lastLoadedToolStripMenuItemEmpty.Name = "lastLoadedToolStripMenuItemEmpty";
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
            // 
            // quitToolStripMenuItem
            // 
            resources.ApplyResources(this.quitToolStripMenuItem, "quitToolStripMenuItem");
            this.quitToolStripMenuItem.Name = "quitToolStripMenuItem";
            // 
            // simulatorToolStripMenuItem
            // 
            this.simulatorToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.resimToolStripMenuItem,
            this.oscilloscopeResolutionToolStripMenuItem,
            this.cueRasterizerSettingsToolStripMenuItem,
            this.toolStripSeparator13,
            this.reverseSequenceToolStripMenuItem,
            this.mirrorStepperToolStripMenuItem,
            this.mirrorRotationToolStripMenuItem,
            this.alignStepperToMusicToolStripMenuItem,
            this.toolStripSeparator4,
            this.shuffleSequenceToolStripMenuItem,
            this.alignToMusicNowToolStripMenuItem});
            this.simulatorToolStripMenuItem.Name = "simulatorToolStripMenuItem";
            resources.ApplyResources(this.simulatorToolStripMenuItem, "simulatorToolStripMenuItem");
            // 
            // resimToolStripMenuItem
            // 
            resources.ApplyResources(this.resimToolStripMenuItem, "resimToolStripMenuItem");
            this.resimToolStripMenuItem.Name = "resimToolStripMenuItem";
            // 
            // oscilloscopeResolutionToolStripMenuItem
            // 
            resources.ApplyResources(this.oscilloscopeResolutionToolStripMenuItem, "oscilloscopeResolutionToolStripMenuItem");
            this.oscilloscopeResolutionToolStripMenuItem.Name = "oscilloscopeResolutionToolStripMenuItem";
            // 
            // cueRasterizerSettingsToolStripMenuItem
            // 
            resources.ApplyResources(this.cueRasterizerSettingsToolStripMenuItem, "cueRasterizerSettingsToolStripMenuItem");
            this.cueRasterizerSettingsToolStripMenuItem.Name = "cueRasterizerSettingsToolStripMenuItem";
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            resources.ApplyResources(this.toolStripSeparator13, "toolStripSeparator13");
            // 
            // reverseSequenceToolStripMenuItem
            // 
            this.reverseSequenceToolStripMenuItem.Name = "reverseSequenceToolStripMenuItem";
            resources.ApplyResources(this.reverseSequenceToolStripMenuItem, "reverseSequenceToolStripMenuItem");
            // 
            // mirrorStepperToolStripMenuItem
            // 
            this.mirrorStepperToolStripMenuItem.Name = "mirrorStepperToolStripMenuItem";
            resources.ApplyResources(this.mirrorStepperToolStripMenuItem, "mirrorStepperToolStripMenuItem");
            // 
            // mirrorRotationToolStripMenuItem
            // 
            this.mirrorRotationToolStripMenuItem.Name = "mirrorRotationToolStripMenuItem";
            resources.ApplyResources(this.mirrorRotationToolStripMenuItem, "mirrorRotationToolStripMenuItem");
            // 
            // alignStepperToMusicToolStripMenuItem
            // 
            this.alignStepperToMusicToolStripMenuItem.Name = "alignStepperToMusicToolStripMenuItem";
            resources.ApplyResources(this.alignStepperToMusicToolStripMenuItem, "alignStepperToMusicToolStripMenuItem");
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // shuffleSequenceToolStripMenuItem
            // 
            resources.ApplyResources(this.shuffleSequenceToolStripMenuItem, "shuffleSequenceToolStripMenuItem");
            this.shuffleSequenceToolStripMenuItem.Name = "shuffleSequenceToolStripMenuItem";
            // 
            // alignToMusicNowToolStripMenuItem
            // 
            resources.ApplyResources(this.alignToMusicNowToolStripMenuItem, "alignToMusicNowToolStripMenuItem");
            this.alignToMusicNowToolStripMenuItem.Name = "alignToMusicNowToolStripMenuItem";
            this.alignToMusicNowToolStripMenuItem.Click += new System.EventHandler(this.alignToMusicNowToolStripMenuItem_Click);
            // 
            // soundToolStripMenuItem
            // 
            this.soundToolStripMenuItem.Checked = true;
            this.soundToolStripMenuItem.CheckOnClick = true;
            this.soundToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.soundToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fireToolStripMenuItem,
            this.loopToolStripMenuItem,
            this.toolStripSeparator16,
            this.vstEnableFilterMenuItem});
            this.soundToolStripMenuItem.Name = "soundToolStripMenuItem";
            resources.ApplyResources(this.soundToolStripMenuItem, "soundToolStripMenuItem");
            // 
            // fireToolStripMenuItem
            // 
            this.fireToolStripMenuItem.Name = "fireToolStripMenuItem";
            resources.ApplyResources(this.fireToolStripMenuItem, "fireToolStripMenuItem");
            // 
            // loopToolStripMenuItem
            // 
            this.loopToolStripMenuItem.Name = "loopToolStripMenuItem";
            resources.ApplyResources(this.loopToolStripMenuItem, "loopToolStripMenuItem");
            // 
            // toolStripSeparator16
            // 
            this.toolStripSeparator16.Name = "toolStripSeparator16";
            resources.ApplyResources(this.toolStripSeparator16, "toolStripSeparator16");
            // 
            // vstEnableFilterMenuItem
            // 
            this.vstEnableFilterMenuItem.Name = "vstEnableFilterMenuItem";
            resources.ApplyResources(this.vstEnableFilterMenuItem, "vstEnableFilterMenuItem");
            // 
            // displayToolStripMenuItem
            // 
            this.displayToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.setFuseOffColorToolStripMenuItem,
            this.setFuseOnColorToolStripMenuItem,
            this.toolStripSeparator5,
            this.YZAspectToolStripMenuItem,
            this.setFuseBackgroundLinkLayoutToolStripMenuItem,
            this.toolStripSeparator15,
            this.viewFuseLibraryToolStripMenuItem});
            this.displayToolStripMenuItem.Name = "displayToolStripMenuItem";
            resources.ApplyResources(this.displayToolStripMenuItem, "displayToolStripMenuItem");
            // 
            // setFuseOffColorToolStripMenuItem
            // 
            this.setFuseOffColorToolStripMenuItem.Name = "setFuseOffColorToolStripMenuItem";
            resources.ApplyResources(this.setFuseOffColorToolStripMenuItem, "setFuseOffColorToolStripMenuItem");
            // 
            // setFuseOnColorToolStripMenuItem
            // 
            this.setFuseOnColorToolStripMenuItem.Name = "setFuseOnColorToolStripMenuItem";
            resources.ApplyResources(this.setFuseOnColorToolStripMenuItem, "setFuseOnColorToolStripMenuItem");
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // YZAspectToolStripMenuItem
            // 
            this.YZAspectToolStripMenuItem.Name = "YZAspectToolStripMenuItem";
            resources.ApplyResources(this.YZAspectToolStripMenuItem, "YZAspectToolStripMenuItem");
            // 
            // setFuseBackgroundLinkLayoutToolStripMenuItem
            // 
            this.setFuseBackgroundLinkLayoutToolStripMenuItem.Name = "setFuseBackgroundLinkLayoutToolStripMenuItem";
            resources.ApplyResources(this.setFuseBackgroundLinkLayoutToolStripMenuItem, "setFuseBackgroundLinkLayoutToolStripMenuItem");
            // 
            // toolStripSeparator15
            // 
            this.toolStripSeparator15.Name = "toolStripSeparator15";
            resources.ApplyResources(this.toolStripSeparator15, "toolStripSeparator15");
            // 
            // viewFuseLibraryToolStripMenuItem
            // 
            this.viewFuseLibraryToolStripMenuItem.Name = "viewFuseLibraryToolStripMenuItem";
            resources.ApplyResources(this.viewFuseLibraryToolStripMenuItem, "viewFuseLibraryToolStripMenuItem");
            // 
            // debugToolStripMenuItem
            // 
            this.debugToolStripMenuItem.Name = "debugToolStripMenuItem";
            resources.ApplyResources(this.debugToolStripMenuItem, "debugToolStripMenuItem");
            // 
            // timelineToolStripMenuItem
            // 
            this.timelineToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.timelineVisibleToolStripMenuItem,
            this.FrameRulerVisibleToolStripMenuItem,
            this.toolStripSeparator11,
            this.timelineFineToolStripMenuItem,
            this.timelineNormalToolStripMenuItem,
            this.timelineExtremeToolStripMenuItem,
            this.toolStripSeparator12,
            this.timelineCosToolStripMenuItem});
            this.timelineToolStripMenuItem.Name = "timelineToolStripMenuItem";
            resources.ApplyResources(this.timelineToolStripMenuItem, "timelineToolStripMenuItem");
            // 
            // timelineVisibleToolStripMenuItem
            // 
            this.timelineVisibleToolStripMenuItem.Name = "timelineVisibleToolStripMenuItem";
            resources.ApplyResources(this.timelineVisibleToolStripMenuItem, "timelineVisibleToolStripMenuItem");
            // 
            // FrameRulerVisibleToolStripMenuItem
            // 
            this.FrameRulerVisibleToolStripMenuItem.Name = "FrameRulerVisibleToolStripMenuItem";
            resources.ApplyResources(this.FrameRulerVisibleToolStripMenuItem, "FrameRulerVisibleToolStripMenuItem");
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            resources.ApplyResources(this.toolStripSeparator11, "toolStripSeparator11");
            // 
            // timelineFineToolStripMenuItem
            // 
            this.timelineFineToolStripMenuItem.Name = "timelineFineToolStripMenuItem";
            resources.ApplyResources(this.timelineFineToolStripMenuItem, "timelineFineToolStripMenuItem");
            // 
            // timelineNormalToolStripMenuItem
            // 
            this.timelineNormalToolStripMenuItem.Name = "timelineNormalToolStripMenuItem";
            resources.ApplyResources(this.timelineNormalToolStripMenuItem, "timelineNormalToolStripMenuItem");
            // 
            // timelineExtremeToolStripMenuItem
            // 
            this.timelineExtremeToolStripMenuItem.Name = "timelineExtremeToolStripMenuItem";
            resources.ApplyResources(this.timelineExtremeToolStripMenuItem, "timelineExtremeToolStripMenuItem");
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            resources.ApplyResources(this.toolStripSeparator12, "toolStripSeparator12");
            // 
            // timelineCosToolStripMenuItem
            // 
            this.timelineCosToolStripMenuItem.Name = "timelineCosToolStripMenuItem";
            resources.ApplyResources(this.timelineCosToolStripMenuItem, "timelineCosToolStripMenuItem");
            // 
            // use3DToolStripMenuItem
            // 
            this.use3DToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ProteusToolStripMenuItem,
            this.HexRaysToolStripMenuItem,
            this.toolStripSeparator2,
            this.LifeFormToolStripMenuItem});
            this.use3DToolStripMenuItem.Name = "use3DToolStripMenuItem";
            resources.ApplyResources(this.use3DToolStripMenuItem, "use3DToolStripMenuItem");
            // 
            // ProteusToolStripMenuItem
            // 
            this.ProteusToolStripMenuItem.Name = "ProteusToolStripMenuItem";
            resources.ApplyResources(this.ProteusToolStripMenuItem, "ProteusToolStripMenuItem");
            // 
            // HexRaysToolStripMenuItem
            // 
            this.HexRaysToolStripMenuItem.Name = "HexRaysToolStripMenuItem";
            resources.ApplyResources(this.HexRaysToolStripMenuItem, "HexRaysToolStripMenuItem");
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // LifeFormToolStripMenuItem
            // 
            this.LifeFormToolStripMenuItem.Name = "LifeFormToolStripMenuItem";
            resources.ApplyResources(this.LifeFormToolStripMenuItem, "LifeFormToolStripMenuItem");
            // 
            // makefileToolStripMenuItem
            // 
            this.makefileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.graphicsSettingsToolStripMenuItem,
            this.updateXxxxxxxxxToolStripMenuItem,
            this.detachedView2ToolStripMenuItem,
            this.tip360ToolStripMenuItem,
            this.tipStyleAuthenticBadogaruToolStripMenuItem,
            this.tipStylePinwheelToolStripMenuItem,
            this.boundsToolStripMenuItem,
            this.playStepperToolStripMenuItem,
            this.getMusicToolStripMenuItem,
            this.showWaveformWindowToolStripMenuItem,
            this.showWaveformHeatmapToolStripMenuItem,
            this.vstRunVstRackToolStripMenuItem,
            this.useShadersToolStripMenuItem,
            this.setOverlayColorToolStripMenuItem,
            this.menuItemColorSameAsFuseBG,
            this.VETimeToolStripMenuItem,
            this.toolStripSeparator14,
            this.reloadAllResourcesToolStripMenuItem});
            this.makefileToolStripMenuItem.Name = "makefileToolStripMenuItem";
            resources.ApplyResources(this.makefileToolStripMenuItem, "makefileToolStripMenuItem");
            // 
            // graphicsSettingsToolStripMenuItem
            // 
            this.graphicsSettingsToolStripMenuItem.Name = "graphicsSettingsToolStripMenuItem";
            resources.ApplyResources(this.graphicsSettingsToolStripMenuItem, "graphicsSettingsToolStripMenuItem");
            // 
            // updateXxxxxxxxxToolStripMenuItem
            // 
            this.updateXxxxxxxxxToolStripMenuItem.Name = "updateXxxxxxxxxToolStripMenuItem";
            resources.ApplyResources(this.updateXxxxxxxxxToolStripMenuItem, "updateXxxxxxxxxToolStripMenuItem");
            // 
            // detachedView2ToolStripMenuItem
            // 
            this.detachedView2ToolStripMenuItem.Name = "detachedView2ToolStripMenuItem";
            resources.ApplyResources(this.detachedView2ToolStripMenuItem, "detachedView2ToolStripMenuItem");
            // 
            // tip360ToolStripMenuItem
            // 
            this.tip360ToolStripMenuItem.Name = "tip360ToolStripMenuItem";
            resources.ApplyResources(this.tip360ToolStripMenuItem, "tip360ToolStripMenuItem");
            // 
            // tipStyleAuthenticBadogaruToolStripMenuItem
            // 
            this.tipStyleAuthenticBadogaruToolStripMenuItem.Name = "tipStyleAuthenticBadogaruToolStripMenuItem";
            resources.ApplyResources(this.tipStyleAuthenticBadogaruToolStripMenuItem, "tipStyleAuthenticBadogaruToolStripMenuItem");
            // 
            // tipStylePinwheelToolStripMenuItem
            // 
            this.tipStylePinwheelToolStripMenuItem.Name = "tipStylePinwheelToolStripMenuItem";
            resources.ApplyResources(this.tipStylePinwheelToolStripMenuItem, "tipStylePinwheelToolStripMenuItem");
            // 
            // boundsToolStripMenuItem
            // 
            this.boundsToolStripMenuItem.Name = "boundsToolStripMenuItem";
            resources.ApplyResources(this.boundsToolStripMenuItem, "boundsToolStripMenuItem");
            // 
            // playStepperToolStripMenuItem
            // 
            this.playStepperToolStripMenuItem.Name = "playStepperToolStripMenuItem";
            resources.ApplyResources(this.playStepperToolStripMenuItem, "playStepperToolStripMenuItem");
            // 
            // getMusicToolStripMenuItem
            // 
            this.getMusicToolStripMenuItem.Name = "getMusicToolStripMenuItem";
            resources.ApplyResources(this.getMusicToolStripMenuItem, "getMusicToolStripMenuItem");
            // 
            // showWaveformWindowToolStripMenuItem
            // 
            this.showWaveformWindowToolStripMenuItem.Name = "showWaveformWindowToolStripMenuItem";
            resources.ApplyResources(this.showWaveformWindowToolStripMenuItem, "showWaveformWindowToolStripMenuItem");
            // 
            // showWaveformHeatmapToolStripMenuItem
            // 
            this.showWaveformHeatmapToolStripMenuItem.Name = "showWaveformHeatmapToolStripMenuItem";
            resources.ApplyResources(this.showWaveformHeatmapToolStripMenuItem, "showWaveformHeatmapToolStripMenuItem");
            // 
            // vstRunVstRackToolStripMenuItem
            // 
            this.vstRunVstRackToolStripMenuItem.Name = "vstRunVstRackToolStripMenuItem";
            resources.ApplyResources(this.vstRunVstRackToolStripMenuItem, "vstRunVstRackToolStripMenuItem");
            // 
            // useShadersToolStripMenuItem
            // 
            this.useShadersToolStripMenuItem.Name = "useShadersToolStripMenuItem";
            resources.ApplyResources(this.useShadersToolStripMenuItem, "useShadersToolStripMenuItem");
            // 
            // setOverlayColorToolStripMenuItem
            // 
            this.setOverlayColorToolStripMenuItem.Name = "setOverlayColorToolStripMenuItem";
            resources.ApplyResources(this.setOverlayColorToolStripMenuItem, "setOverlayColorToolStripMenuItem");
            // 
            // menuItemColorSameAsFuseBG
            // 
            this.menuItemColorSameAsFuseBG.Name = "menuItemColorSameAsFuseBG";
            resources.ApplyResources(this.menuItemColorSameAsFuseBG, "menuItemColorSameAsFuseBG");
            // 
            // VETimeToolStripMenuItem
            // 
            this.VETimeToolStripMenuItem.Name = "VETimeToolStripMenuItem";
            resources.ApplyResources(this.VETimeToolStripMenuItem, "VETimeToolStripMenuItem");
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            resources.ApplyResources(this.toolStripSeparator14, "toolStripSeparator14");
            // 
            // reloadAllResourcesToolStripMenuItem
            // 
            this.reloadAllResourcesToolStripMenuItem.Name = "reloadAllResourcesToolStripMenuItem";
            resources.ApplyResources(this.reloadAllResourcesToolStripMenuItem, "reloadAllResourcesToolStripMenuItem");
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.checkForUpdateToolStripMenuItem,
            this.openLogFileToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
            // 
            // checkForUpdateToolStripMenuItem
            // 
            this.checkForUpdateToolStripMenuItem.Name = "checkForUpdateToolStripMenuItem";
            resources.ApplyResources(this.checkForUpdateToolStripMenuItem, "checkForUpdateToolStripMenuItem");
            // 
            // openLogFileToolStripMenuItem
            // 
            this.openLogFileToolStripMenuItem.Name = "openLogFileToolStripMenuItem";
            resources.ApplyResources(this.openLogFileToolStripMenuItem, "openLogFileToolStripMenuItem");
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            resources.ApplyResources(this.aboutToolStripMenuItem, "aboutToolStripMenuItem");
            // 
            // MainMenuDummyContainer_DONOTUSE
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.menuStrip);
            this.Name = "MainMenuDummyContainer_DONOTUSE";
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem save1ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem save2ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem save3ToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem generateVideoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem generateVideoBatchToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem lastLoadedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem lastLoadedToolStripMenuItemEmpty;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem quitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem simulatorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem resimToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem oscilloscopeResolutionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cueRasterizerSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
        public System.Windows.Forms.ToolStripMenuItem reverseSequenceToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem mirrorStepperToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem mirrorRotationToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem alignStepperToMusicToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem shuffleSequenceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem soundToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem fireToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem loopToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator16;
        private System.Windows.Forms.ToolStripMenuItem vstEnableFilterMenuItem;
        private System.Windows.Forms.ToolStripMenuItem displayToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setFuseOffColorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setFuseOnColorToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem YZAspectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setFuseBackgroundLinkLayoutToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator15;
        private System.Windows.Forms.ToolStripMenuItem viewFuseLibraryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem debugToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem timelineToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem timelineVisibleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem FrameRulerVisibleToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.ToolStripMenuItem timelineFineToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem timelineNormalToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem timelineExtremeToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
        private System.Windows.Forms.ToolStripMenuItem timelineCosToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem use3DToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ProteusToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem HexRaysToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem LifeFormToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem makefileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem graphicsSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem updateXxxxxxxxxToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem detachedView2ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tip360ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tipStyleAuthenticBadogaruToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tipStylePinwheelToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem boundsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem playStepperToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem getMusicToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showWaveformWindowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showWaveformHeatmapToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem vstRunVstRackToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem useShadersToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setOverlayColorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem menuItemColorSameAsFuseBG;
        private System.Windows.Forms.ToolStripMenuItem VETimeToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator14;
        private System.Windows.Forms.ToolStripMenuItem reloadAllResourcesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem checkForUpdateToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openLogFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem alignToMusicNowToolStripMenuItem;
    }
}
