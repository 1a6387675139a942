/*
 * Holds the list of requirements a plugin imposes on an export. Every constructor starts with an
 * empty list, and subclasses can replace it through the protected setter.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ZalraLix.Export.Requirements
{
    public class PluginRequirements
    {
        public PluginRequirements() : this(true) { }
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "acceptCuesWithoutChannel_Ignored")]
        public PluginRequirements(bool acceptCuesWithoutChannel_Ignored)
        {
            this.List = new List<Requirement>();
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public List<Requirement> List
        {
            get;
            protected set;
        }


        /// <summary>
        /// A new instance is returned on every call, with an empty list, so callers never share or
        /// mutate one list and no requirement is checked.
        /// </summary>
        public static PluginRequirements AcceptEverything
        {
            get { return new PluginRequirements(); }
        }
    }
}
