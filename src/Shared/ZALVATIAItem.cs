using System;
using System.Collections.Generic;

namespace ZALVATIA.Reporting.Shared
{
    /// <summary>
    /// Base di ogni elemento del documento: nome, valore, stile e sotto-elementi.
    /// </summary>
    public class ZALVATIAItem
    {
        public string Name { get; set; } = String.Empty;

        public string Value { get; set; } = String.Empty;

        public ZALVATIAItemStyle Style { get; } = new ZALVATIAItemStyle();

        // Contenitore dell'elemento, impostato da ZALVATIADocument.calculateLayout()
        public ZALVATIAItem Parent { get; set; }

        public List<ZALVATIAItem> SubItems { get; } = new List<ZALVATIAItem>();

        public ZALVATIALabel AddLabel()
        {
            ZALVATIALabel label = new ZALVATIALabel();
            SubItems.Add(label);

            return label;
        }
    }
}
