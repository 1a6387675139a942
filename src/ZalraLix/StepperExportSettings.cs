namespace ZalraLix
{
    /// <summary>
    /// The export settings of one stepper.
    /// </summary>
    public class StepperExportSettings
    {
        /// <summary>
        /// All parts on one channel, one channel per part, or (Default) as the show says.
        /// </summary>
        [ZalraLix.UI.EnumEditor]
        public StepperFireMode ModeSF { get; set; }

        public StepperFireMode ResolveFireMode(StepperFireMode showMode)
        {
            return ModeSF == StepperFireMode.Default ? showMode : ModeSF;
        }
    }
}
