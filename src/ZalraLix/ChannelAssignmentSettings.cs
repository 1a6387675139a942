/*
 * Holds a single export constraint string, shown with an empty display name and marked with the
 * AvailableExportConstraints attribute.
 */
using ZalraLix.Export;

namespace ZalraLix
{
    public class ChannelAssignmentSettings
    {
        public ChannelAssignmentSettings() { }

        string exportConstraint;

        [System.ComponentModel.DisplayName("")]
        [AvailableExportConstraints]
        public string ExportConstraint
        {
            get { return exportConstraint; }
            set { exportConstraint = value; }
        }
    }
}
