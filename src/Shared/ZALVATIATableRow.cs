/*
 * Row type with no members of its own; its sub-items hold the cells.
 */
namespace ZALVATIA.Reporting.Shared
{
    public class ZALVATIATableRow : ZALVATIAItem
    {
    }
}
