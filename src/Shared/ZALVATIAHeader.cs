/*
 * Marker type for the header area; it adds nothing to ZALVATIAItem.
 */
namespace ZALVATIA.Reporting.Shared
{
    public class ZALVATIAHeader : ZALVATIAItem
    {
    }
}
