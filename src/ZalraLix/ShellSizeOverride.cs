using System;
using ZalraLix.Effects;

namespace ZalraLix
{
    /// <summary>
    /// A shell calibre. Applied to a shell it sets the diameter and the standard lifting charge of
    /// that calibre.
    /// </summary>
    [Serializable]
    public class ShellSizeOverride : IEquatable<ShellSizeOverride>
    {
        /// <summary>
        /// The calibres; each value is the diameter in millimetres.
        /// </summary>
        public enum DiameterEnum
        {
            Hülse30 = 30,
            Hülse50 = 50,
            Hülse65 = 65,
            Hülse75 = 75,
            Hülse100 = 100,
            Hülse125 = 125,
            Hülse150 = 150,
            Hülse200 = 200,
            Hülse250 = 250,
            Hülse300 = 300,
        }

        private DiameterEnum diameterPreset;

        public ShellSizeOverride()
            : this(DiameterEnum.Hülse100)
        {
        }

        public ShellSizeOverride(DiameterEnum diameterPreset)
        {
            this.diameterPreset = diameterPreset;
        }

        public DiameterEnum DiameterPreset
        {
            get { return diameterPreset; }
            set { diameterPreset = value; }
        }

        /// <summary>
        /// The diameter in decimetres, the unit of Shell.Diameter.
        /// </summary>
        public float Diameter
        {
            get { return (int)diameterPreset / 100f; }
        }

        /// <summary>
        /// Gives the shell this calibre and the standard lifting charge for it. A shell without
        /// lifting charge (a subshell) keeps none.
        /// </summary>
        public void Apply(Shell shell)
        {
            bool lifted = shell.HasLiftCharge || shell.Appearance == Shell.AppearanceEnum.Shell;
            shell.Diameter = Diameter;
            shell.LiftingCharge = lifted ? shell.GetStandardLiftingCharge() : 0;
        }

        public bool Equals(ShellSizeOverride other)
        {
            return other != null && other.diameterPreset == diameterPreset;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ShellSizeOverride);
        }

        public override int GetHashCode()
        {
            return (int)diameterPreset;
        }
    }
}
