/*
 * Closes the generic AddRemoveReorder UI type over ExportDataDescription and adds no members of
 * its own.
 */
using ZalraLix.UI;

namespace ZalraLix.Export
{
    public class AddRemoveReorderExportDataFields : AddRemoveReorder<ExportDataDescription>
    {
    }
}
