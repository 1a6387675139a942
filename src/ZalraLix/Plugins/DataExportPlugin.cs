using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZalraLix.Export;
using ZalraLix.Export.Requirements;

namespace ZalraLix.Plugins
{
    /// <summary>
    /// A data export offered in the Export menu, built in or loaded from a DLL in the plug-in
    /// folder. When chosen, the host (PluginLoader) calls BeforePopupSettings, where the plug-in
    /// asks for its target; then shows Settings, when there are any, for editing; checks the
    /// Requirements against the show's export data; and hands that data to Export.
    /// </summary>
    public abstract class DataExportPlugin
    {
        protected DataExportPlugin()
        {
            Requirements = new PluginRequirements();
        }

        /// <summary>
        /// The name in the Export menu.
        /// </summary>
        public abstract string ExporterName { get; }

        /// <summary>
        /// A name that stays the same across versions and languages.
        /// </summary>
        public abstract string InternalID { get; }

        /// <summary>
        /// The firing systems this export is for; the first one decides how channels are
        /// assigned. None means the default firing system.
        /// </summary>
        public virtual IList<string> GetAvailableConstraints()
        {
            return new string[0];
        }

        /// <summary>
        /// Settings the user edits before each export, or null for none.
        /// </summary>
        public object Settings { get; set; }

        public PluginRequirements Requirements { get; private set; }

        /// <summary>
        /// The numbers of the used effects; set by the host before Export.
        /// </summary>
        protected internal EffectStatisticsProvider statProvider;

        /// <summary>
        /// The export works with any firing system: channels are not assigned for it, and it is
        /// offered whatever the show's firing system.
        /// </summary>
        public bool IndependentOfFiringSystem { get; protected set; }

        /// <summary>
        /// The export is offered in the menu whatever the show's firing system.
        /// </summary>
        public bool AlwaysVisible { get; protected set; }

        /// <summary>
        /// The export shows the limits of the trial version itself; otherwise the host tells a
        /// trial user about them after the export.
        /// </summary>
        public virtual bool DoesDisplayTrialLimitationItself
        {
            get { return false; }
        }

        /// <summary>
        /// Called before the settings are shown. Setting cancel stops the export.
        /// </summary>
        public virtual void BeforePopupSettings(ref bool cancel)
        {
        }

        public abstract void Export(ExportData<ExportCue> data);

        /// <summary>
        /// Products of this plug-in that the update check asks the update server about.
        /// </summary>
        public virtual IEnumerable<ProductInfo> GetProductInfoForUpgradeCheck()
        {
            return new ProductInfo[0];
        }

        /// <summary>
        /// Types besides the Settings' own that writing the Settings as XML needs.
        /// </summary>
        public virtual IList<Type> GetTypesRequiredForSettingsSerialization()
        {
            return new List<Type>();
        }

        /// <summary>
        /// Asks for the file to write, offering files of the given kind and extension ("mdb" or
        /// ".mdb"); null when the user cancels.
        /// </summary>
        protected string AskSaveFilePath(string fileKind, string extension)
        {
            return DataFilesChooser(fileKind, "*." + extension.TrimStart('*', '.'));
        }

        /// <summary>
        /// Asks for the file to write, offering files of the given kind matching the pattern
        /// ("*.html"); null when the user cancels.
        /// </summary>
        protected string DataFilesChooser(string fileKind, string pattern)
        {
            using (var dialog = new SaveFileDialog())
            {
                dialog.Title = ExporterName;
                dialog.Filter = fileKind + " (" + pattern + ")|" + pattern;
                dialog.OverwritePrompt = true;
                if (dialog.ShowDialog() != DialogResult.OK)
                    return null;
                return dialog.FileName;
            }
        }
    }
}
