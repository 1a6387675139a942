using ZalraLix.UI;

namespace ZalraLix.Export
{
    /// <summary>
    /// Page and grid of a label sheet: Columns x Rows labels of equal size fill the page. The
    /// defaults are an A4 sheet of 3 x 8 labels.
    /// </summary>
    public class LabelExportSettings
    {
        public LabelExportSettings()
        {
            PageWidthMM = 210;
            PageHeightMM = 297;
            Columns = 3;
            Rows = 8;
        }

        [FloatTrackbar(50, 500)]
        public float PageWidthMM { get; set; }

        [FloatTrackbar(50, 500)]
        public float PageHeightMM { get; set; }

        [FloatTrackbar(1, 10)]
        public int Columns { get; set; }

        [FloatTrackbar(1, 30)]
        public int Rows { get; set; }
    }
}
