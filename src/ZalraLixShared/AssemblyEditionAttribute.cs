/*
 * Assembly-level attribute that records an EditionEnum value for the assembly.
 */
using System;

namespace ZalraLixShared {
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class AssemblyEditionAttribute: Attribute {
        public readonly EditionEnum Edition;

        public AssemblyEditionAttribute(EditionEnum edition) {
            this.Edition = edition;
        }
    }
}
