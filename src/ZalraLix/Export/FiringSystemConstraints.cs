using System;
using System.Collections.Generic;
using System.Linq;
using ZalraLix.Export.Requirements;
using ZalraLix.Plugins;

namespace ZalraLix.Export
{
    /// <summary>
    /// The module and pin numbers a firing system accepts: the number limits that the loaded
    /// data export plug-ins for that firing system require.
    /// </summary>
    public sealed class FiringSystemConstraints
    {
        private readonly List<ChannelNumberLimit> limits;

        private FiringSystemConstraints(string preset, List<ChannelNumberLimit> limits)
        {
            Preset = preset;
            this.limits = limits;
        }

        /// <summary>
        /// The name of the firing system.
        /// </summary>
        public string Preset { get; private set; }

        public static FiringSystemConstraints FromPreset(string preset)
        {
            var limits = PluginLoader.GetLoadedPlugins()
                .Where(p => p.GetAvailableConstraints().Contains(preset))
                .SelectMany(p => p.Requirements.List.OfType<ChannelNumberLimit>())
                .ToList();
            return new FiringSystemConstraints(preset, limits);
        }

        /// <summary>
        /// The description of the first limit the assignment breaks, or null when it keeps all.
        /// </summary>
        internal string FindViolation(ChannelAssignment assignment)
        {
            ChannelNumberLimit broken = limits.FirstOrDefault(l => !l.Accepts(assignment));
            return broken == null ? null : broken.Description;
        }

        /// <summary>
        /// The export module that assigns channels for the firing system; false when the firing
        /// system has none of its own.
        /// </summary>
        internal static bool TryCreateModule(string preset, out ModuleBase module)
        {
            try
            {
                module = ModuleBase.CreateByName(preset ?? string.Empty);
                return true;
            }
            catch (NotImplementedException)
            {
                module = null;
                return false;
            }
        }

        /// <summary>
        /// The export module of the firing system, or the default one when it has none.
        /// </summary>
        internal static ModuleBase CreateModule(string preset)
        {
            ModuleBase module;
            return TryCreateModule(preset, out module) ? module : ModuleBase.CreateByName(string.Empty);
        }
    }
}
