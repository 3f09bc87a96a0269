/*
 * Document item carrying a System.Drawing image besides the inherited item members.
 */
namespace ZALVATIA.Reporting.Shared
{
    public class ZALVATIAImage : ZALVATIAItem
    {
        public System.Drawing.Image Image { get; set; }
    }
}
