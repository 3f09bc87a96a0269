/*
 * Table type with no members of its own; in the example and tests its sub-items are rows.
 */
namespace ZALVATIA.Reporting.Shared
{
    public class ZALVATIATable : ZALVATIAItem
    {
    }
}
