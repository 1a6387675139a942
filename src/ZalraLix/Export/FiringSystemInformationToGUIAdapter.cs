using System.Collections.Generic;
using System.Linq;
using ZalraLix.Choreography_Data_Model;

namespace ZalraLix.Export
{
    /// <summary>
    /// What the channel editors and the export need to know of a show's firing system: how its
    /// channels are written, and which channels it accepts.
    /// </summary>
    public class FiringSystemInformationToGUIAdapter
    {
        private readonly ModuleBase module;
        private readonly FiringSystemConstraints constraints;
        private readonly IList<FiringSystemModule> modules;

        internal FiringSystemInformationToGUIAdapter(ModuleBase module, FiringSystemConstraints constraints, IList<FiringSystemModule> modules)
        {
            this.module = module;
            this.constraints = constraints;
            this.modules = modules;
            Converter = module.CreateChannelConverter();
        }

        internal ChannelAssignmentConverter Converter { get; private set; }

        internal string FiringSystem
        {
            get { return constraints.Preset; }
        }

        /// <summary>
        /// Gives every module the specification of its kind: the firing system's module type with
        /// the module's number of channels, or else one named after the firing system.
        /// </summary>
        public void SyncModules(IList<FiringSystemModule> showModules)
        {
            IEnumerable<ModuleSpecification> specifications = module.GetModuleSpecifications() ?? new ModuleSpecification[0];
            foreach (FiringSystemModule showModule in showModules)
            {
                ModuleSpecification wanted = specifications.FirstOrDefault(s => s.NrChannels == showModule.NrChannels)
                    ?? new ModuleSpecification { Name = FiringSystem, NrChannels = showModule.NrChannels };
                ModuleSpecification current = showModule.Specification;
                if (current == null || current.NrChannels != wanted.NrChannels || current.Name != wanted.Name)
                    showModule.Specification = wanted;
            }
        }

        /// <summary>
        /// Checks a channel: it must keep the firing system's number limits, and on a module the
        /// show defines the pin must be one of the module's channels. On success errorString is
        /// empty.
        /// </summary>
        public bool TryValidateProposedChannelAssignment(ChannelAssignment proposed, out string errorString)
        {
            errorString = constraints.FindViolation(proposed);
            if (errorString != null)
                return false;

            FiringSystemModule module = modules.FirstOrDefault(m => m.Address.Equals(proposed.Module));
            if (module != null && proposed.Pin.IsAssigned && proposed.Pin.IntRepresentation > module.NrChannels)
            {
                errorString = L.Loc("Module {0} has only {1} channels.").MyFormat(proposed.Module, module.NrChannels);
                return false;
            }

            errorString = string.Empty;
            return true;
        }
    }
}
