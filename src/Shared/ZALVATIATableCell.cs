namespace ZALVATIA.Reporting.Shared
{
    public class ZALVATIATableCell : ZALVATIAItem
    {
        // Posizione della cella nella riga (da 0), impostata da ZALVATIADocument.calculateLayout()
        public int Column { get; set; }

        public int ColSpan { get; set; } = 1;

        public int RowSpan { get; set; } = 1;
    }
}
