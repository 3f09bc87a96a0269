using System.Collections.Generic;

namespace ZALVATIA.Reporting.Shared
{
    public class ZALVATIADocument : ZALVATIAItem
    {
        // Ogni stile predefinito, tranne None, è una classe CSS del template
        public enum eDefaultStyles
        {
            None,
            Standard
        }

        public eDefaultStyles DefaultStyle { get; set; } = eDefaultStyles.None;

        public List<ZALVATIAPage> Pages { get; } = new List<ZALVATIAPage>();

        public ZALVATIAHeader Header { get; } = new ZALVATIAHeader();

        public ZALVATIAFooter Footer { get; } = new ZALVATIAFooter();

        /// <summary>
        /// Imposta il Parent di ogni elemento al suo contenitore e la colonna di ogni cella
        /// alla sua posizione nella riga.
        /// </summary>
        public void calculateLayout()
        {
            Header.Parent = this;
            calculateLayout(Header);

            Footer.Parent = this;
            calculateLayout(Footer);

            foreach (ZALVATIAPage page in Pages)
            {
                page.Parent = this;
                calculateLayout(page);
            }
        }

        private static void calculateLayout(ZALVATIAItem item)
        {
            for (int i = 0; i < item.SubItems.Count; i++)
            {
                item.SubItems[i].Parent = item;

                if (item.SubItems[i] is ZALVATIATableCell cell)
                    cell.Column = i;

                calculateLayout(item.SubItems[i]);
            }
        }
    }
}
