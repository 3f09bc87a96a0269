/*
 * Section container type with no members beyond ZALVATIAItem.
 */
namespace ZALVATIA.Reporting.Shared
{
    public class ZALVATIASection : ZALVATIAItem
    {
    }
}
