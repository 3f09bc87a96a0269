/*
 * Text item type; all its data comes from ZALVATIAItem.
 */
namespace ZALVATIA.Reporting.Shared
{
    public class ZALVATIALabel : ZALVATIAItem
    {
    }
}
