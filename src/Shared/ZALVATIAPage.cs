/*
 * Page container type with no members beyond ZALVATIAItem.
 */
namespace ZALVATIA.Reporting.Shared
{
    public class ZALVATIAPage : ZALVATIAItem
    {
    }
}
