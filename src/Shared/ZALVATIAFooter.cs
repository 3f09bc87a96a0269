/*
 * Marker type for the footer area; it adds nothing to ZALVATIAItem.
 */
namespace ZALVATIA.Reporting.Shared
{
    public class ZALVATIAFooter : ZALVATIAItem
    {
    }
}
