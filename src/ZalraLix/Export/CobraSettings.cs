/*
 * Holds two user-editable text settings for the Cobra export, both starting as empty strings
 * rather than null.
 */
using ZalraLix.UI;

namespace ZalraLix.Export
{
    public class CobraSettings
    {
        public CobraSettings()
        {
            // Initialized here so a fresh instance never exposes null.
            AudioFilename = string.Empty;
            DeadmanSwitch = string.Empty;
        }

        [Textbox]
        [LocDisplayName("CobraAudiobox")]
        public string AudioFilename { get; set; }

        [LocDisplayName("DeadmanSwitch")]
        [Textbox]
        public string DeadmanSwitch { get; set; }
    }
}
