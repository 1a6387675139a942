using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ZalraLix.Effects;
using ZalraLix.Export;
using ZalraLix.Export.Requirements;
using ZalraLix.UI.Export;

namespace ZalraLix.Plugins
{
    /// <summary>
    /// The data export plug-ins: the built-in exporters, then every non-abstract DataExportPlugin
    /// with a parameterless constructor in the DLLs of the plug-in folder. A DLL that cannot be
    /// loaded is logged and left out. Each plug-in gets an item in the Export menu; an item is
    /// shown when its export is for the show's firing system, works with any, or is always
    /// visible (Ctrl+click on the menu shows all of them).
    /// </summary>
    internal sealed class PluginLoader
    {
        private static readonly List<DataExportPlugin> loadedPlugins = new List<DataExportPlugin>();

        private readonly List<DataExportPlugin> plugins = new List<DataExportPlugin>();

        public PluginLoader(string pluginDirectory)
        {
            plugins.Add(new CsvExportPlugin());
            plugins.Add(new CsvDescriptionExporter());
            plugins.Add(new CobraExporter());
            plugins.Add(new CueTextExporter());
            plugins.Add(new CueTextExporter2());
            plugins.Add(new CueListExporter());
            plugins.Add(new ChannelListExporter());
            plugins.Add(new TextExporter());
            plugins.Add(new CueTextExportPlugin());
            plugins.Add(new HtmlExportPlugin(GlobalSettings.CurrentUserSettings == null ? new List<ExportDataDescription>() : GlobalSettings.CurrentUserSettings.ColumnsForHTML));
            plugins.Add(new TextDataExporter());
            plugins.Add(new AccessDatabaseExporter());

            if (Directory.Exists(pluginDirectory))
            {
                foreach (string file in Directory.GetFiles(pluginDirectory, "*.dll"))
                    plugins.AddRange(LoadPlugins(file));
            }

            lock (loadedPlugins)
            {
                loadedPlugins.Clear();
                loadedPlugins.AddRange(plugins);
            }
            AvailableExportConstraintsAttribute.AvailableConstraints.Clear();
            AvailableExportConstraintsAttribute.AvailableConstraints.AddRange(plugins.SelectMany(p => p.GetAvailableConstraints()).Distinct());
        }

        /// <summary>
        /// The plug-ins of the loader made last; none before one is made.
        /// </summary>
        internal static IList<DataExportPlugin> GetLoadedPlugins()
        {
            lock (loadedPlugins)
            {
                return loadedPlugins.ToList();
            }
        }

        private static IEnumerable<DataExportPlugin> LoadPlugins(string file)
        {
            var found = new List<DataExportPlugin>();
            try
            {
                foreach (Type type in Assembly.LoadFrom(file).GetTypes())
                {
                    if (typeof(DataExportPlugin).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                        found.Add((DataExportPlugin)Activator.CreateInstance(type));
                }
            }
            catch (Exception ex)
            {
                if (!(ex is BadImageFormatException || ex is FileLoadException || ex is ReflectionTypeLoadException || ex is TargetInvocationException))
                    throw;
                Dialogs.Log.Write("Data export plug-in " + file + " not loaded: " + ex.Message);
                return new DataExportPlugin[0];
            }
            return found;
        }

        /// <summary>
        /// The products of all plug-ins, for the update check.
        /// </summary>
        public IEnumerable<ProductInfo> GetProductInfos()
        {
            return plugins.SelectMany(p => p.GetProductInfoForUpgradeCheck()).ToList();
        }

        /// <summary>
        /// Adds an item for every plug-in at the end of the menu; choosing one exports the show
        /// that getChoreography gives.
        /// </summary>
        public void FillMenu(ToolStripMenuItem menu, Func<Choreography> getChoreography, IEffectLibrary library)
        {
            foreach (DataExportPlugin plugin in plugins)
            {
                DataExportPlugin chosen = plugin;
                var item = new ToolStripMenuItem(plugin.ExporterName);
                item.Tag = plugin;
                item.Click += delegate { Export(chosen, getChoreography(), library); };
                menu.DropDownItems.Add(item);
            }
            menu.DropDownOpening += delegate
            {
                Choreography choreo = getChoreography();
                string firingSystem = choreo == null ? string.Empty : choreo.ExportSettings.ConstraintsPreset;
                foreach (ToolStripItem item in menu.DropDownItems)
                {
                    var plugin = item.Tag as DataExportPlugin;
                    if (plugin != null)
                        item.Visible = plugin.AlwaysVisible || plugin.IndependentOfFiringSystem || plugin.GetAvailableConstraints().Contains(firingSystem);
                }
            };
            // The program hides the menu while it sets up; with the exports in it, it shows once the
            // program runs.
            var showMenu = new Timer { Interval = 1 };
            showMenu.Tick += delegate
            {
                showMenu.Dispose();
                menu.Visible = menu.DropDownItems.Count > 0;
            };
            showMenu.Start();
        }

        /// <summary>
        /// Asks for the target and the settings, assigns the channels of the firing system the
        /// export is for and checks them against the firing system and the show's modules (an
        /// export for any firing system keeps the show's channels as they are), checks the
        /// plug-in's requirements and writes the export. The first channel or requirement that
        /// fails stops the export with its message.
        /// </summary>
        private static void Export(DataExportPlugin plugin, Choreography choreo, IEffectLibrary library)
        {
            if (choreo == null)
                return;

            bool cancel = false;
            ControlHelpers.TargetCancelled = false;
            plugin.BeforePopupSettings(ref cancel);
            if (cancel)
                return;

            if (plugin.Settings != null)
            {
                using (var popup = new AnythingEditorPopup())
                {
                    popup.Text = plugin.ExporterName;
                    popup.ChangeBindingTo(plugin.Settings, string.Empty, null);
                    if (popup.ShowDialog() != DialogResult.OK)
                        return;
                }
            }

            // Channels are assigned as the plug-in's firing system does when the program knows
            // it, otherwise as the show's firing system does.
            IList<string> constraints = plugin.GetAvailableConstraints();
            string firingSystem = choreo.ExportSettings.ConstraintsPreset;
            ModuleBase module;
            if (plugin.IndependentOfFiringSystem || constraints.Count == 0 || !FiringSystemConstraints.TryCreateModule(constraints[0], out module))
                module = FiringSystemConstraints.CreateModule(firingSystem);
            else
                firingSystem = constraints[0];

            if (!plugin.IndependentOfFiringSystem)
            {
                if (!module.ValidateChoreography(choreo))
                    return;
                var log = new ExportSettings2();
                new PinAssigner(module).Apply(choreo, log);
                if (log.headers.Count + log.values.Count > 0)
                    Dialogs.ExportWarning(string.Join(Environment.NewLine, log.headers.Concat(log.values).ToArray()), plugin.ExporterName);
            }

            var adapter = new FiringSystemInformationToGUIAdapter(module, FiringSystemConstraints.FromPreset(firingSystem), choreo.Modules);
            ExportData<ExportCue> data = ExportData.Create(choreo, new ExportDataProcessing(false), choreo.ExportSettings.Mode, adapter);

            if (!plugin.IndependentOfFiringSystem)
            {
                foreach (ExportCue cue in data.CuesSorted)
                {
                    string error;
                    if (!adapter.TryValidateProposedChannelAssignment(cue.ChannelAsg, out error))
                    {
                        Dialogs.ShowError(cue + " (" + cue.FullAddress + "): " + error, null);
                        return;
                    }
                }
            }

            foreach (Requirement requirement in plugin.Requirements.List)
            {
                string message;
                if (!requirement.Fulfills(data, out message))
                {
                    Dialogs.ShowError(requirement.Description + (string.IsNullOrEmpty(message) ? string.Empty : Environment.NewLine + message), null);
                    return;
                }
            }

            plugin.statProvider = new EffectStatisticsProvider(library);
            try
            {
                plugin.Export(data);
            }
            catch (IOException ex)
            {
                Dialogs.ShowError(ex.Message, null);
                return;
            }
            catch (UnauthorizedAccessException ex)
            {
                Dialogs.ShowError(ex.Message, null);
                return;
            }

            // No notice for an export that wrote nothing.
            if (!ControlHelpers.TargetCancelled && !plugin.DoesDisplayTrialLimitationItself && !ActivationForm.IsKeyAccepted(MainForm.errorLogText))
                Dialogs.ExportWarning(L.Loc("This export was made with the trial version."), plugin.ExporterName);
        }
    }
}
