namespace ZalraLix.Export
{
    /// <summary>
    /// The export settings stored with a show: its firing system and how its steppers fire.
    /// </summary>
    public class ChoreographyExportSettings
    {
        public ChoreographyExportSettings()
        {
            ConstraintsPreset = "DICOMV3";
            Mode = DefaultStepperFireMode.Multiple;
        }

        /// <summary>
        /// The name of the show's firing system.
        /// </summary>
        [AvailableExportConstraints]
        public string ConstraintsPreset { get; set; }

        /// <summary>
        /// How steppers without a fire mode of their own fire: all on one channel or one channel
        /// per part.
        /// </summary>
        public DefaultStepperFireMode Mode { get; set; }

        /// <summary>
        /// Rounds a cue start time to the times the firing system can fire at.
        /// </summary>
        internal IEffect QuantizePosition()
        {
            return FiringSystemConstraints.CreateModule(ConstraintsPreset).defaultContext;
        }
    }
}
