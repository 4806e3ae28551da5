/*
 * Declares four flag values, numbered 0 to 3 in declaration order.
 */
using System.Windows.Forms;

namespace DBImportUtility
{
    public enum enFlags
    {
        eUnused,
        eImportMode,
        eFlaggedForExportOnly,
        ePutNewFlagsBeforeHere
    }
}
