/*
 * Builds a two-page report in memory and writes it as HTML to the path given as the first
 * argument, returning 0. When no argument is given it prints a usage line and returns 1. Header
 * and footer are filled once on the document. Pages, sections, a table with a merged cell and a
 * drawn image are each attached to their container before the single render call at the end.
 */
using System;
using System.Drawing;
using ZALVATIA.Reporting.Renders.Html;
using ZALVATIA.Reporting.Shared;

namespace ZALVATIA.Reporting.Example
{
    public static class Program
    {
        // Costruisce un documento di due pagine e lo scrive in HTML nel file indicato
        public static int Main(string[] args)
        {
            // With no output path it stops before building anything, so the usage text and exit
            // code 1 are all that happen.
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- report.html");
                return 1;
            }

            ZALVATIADocument doc = new ZALVATIADocument();
            doc.DefaultStyle = ZALVATIADocument.eDefaultStyles.Standard;

            ZALVATIALabel title = doc.Header.AddLabel();
            title.Value = "Report di esempio";
            title.Style.FontSize = 18;
            title.Style.FontStyle = ZALVATIAItemStyle.eFontStyle.Bold;
            doc.Header.Style.MarginBottom = 5;
            // The unit belongs to the header's own style, so the bottom margin of 5 is read in Mm,
            // while child labels keep their default Px.
            doc.Header.Style.Unit = ZALVATIAItemStyle.eUnit.Mm;

            // The C# literal holds a backslash followed by n, not a newline;
            // replaceSpecialCharsHtml turns that pair into a br tag, so the footer shows two
            // lines.
            doc.Footer.AddLabel().Value = "Piè di pagina\\nZALVATIA Reporting";
            doc.Footer.Style.HAlign = ZALVATIAItemStyle.eHAlign.Center;

            // Pagina 1: una sezione con etichette e una tabella 3x3 la cui prima cella occupa 2x2
            ZALVATIAPage page1 = new ZALVATIAPage();
            page1.Name = "page1";
            page1.Style.PageBreak = true;
            doc.Pages.Add(page1);

            ZALVATIASection section1 = new ZALVATIASection();
            section1.Style.BackColor = "#eef3ff";
            section1.Style.PaddingTop = 4;
            section1.Style.PaddingLeft = 4;
            section1.AddLabel().Value = "Prima pagina: tabella con celle unite.";
            page1.SubItems.Add(section1);

            ZALVATIATable table = new ZALVATIATable();
            table.Style.Width = 300;
            // Cells get one-based text such as R1C1 through R3C3, each with all four borders, 1
            // wide, in the same colour.
            for (int r = 0; r < 3; r++)
            {
                ZALVATIATableRow row = new ZALVATIATableRow();
                for (int c = 0; c < 3; c++)
                {
                    ZALVATIATableCell cell = new ZALVATIATableCell();
                    cell.Value = string.Format("R{0}C{1}", r + 1, c + 1);
                    cell.Style.BorderTopStyle = ZALVATIAItemStyle.eBorderStyle.SingleLine;
                    cell.Style.BorderRightStyle = ZALVATIAItemStyle.eBorderStyle.SingleLine;
                    cell.Style.BorderBottomStyle = ZALVATIAItemStyle.eBorderStyle.SingleLine;
                    cell.Style.BorderLeftStyle = ZALVATIAItemStyle.eBorderStyle.SingleLine;
                    // The chained assignment gives all four sides the same width of 1.
                    cell.Style.BorderTop = cell.Style.BorderRight = cell.Style.BorderBottom = cell.Style.BorderLeft = 1;
                    cell.Style.BorderColor = "#333333";
                    row.SubItems.Add(cell);
                }
                table.SubItems.Add(row);
            }
            // Rows are the table's sub-items and cells the row's sub-items, so [0][0] is R1C1.
            // Spanning 2x2 covers R1C2, R2C1 and R2C2, which the tests show are left out. The
            // rendered rows then hold 2, 1 and 3 cells.
            ZALVATIATableCell first = (ZALVATIATableCell)table.SubItems[0].SubItems[0];
            first.ColSpan = 2;
            first.RowSpan = 2;
            first.Value = "Cella 2x2";
            first.Style.HAlign = ZALVATIAItemStyle.eHAlign.Center;
            first.Style.VAlign = ZALVATIAItemStyle.eVAlign.Middle;
            page1.SubItems.Add(table);

            // Pagina 2: una sezione con etichette e un'immagine disegnata nel codice
            ZALVATIAPage page2 = new ZALVATIAPage();
            page2.Name = "page2";
            doc.Pages.Add(page2);

            ZALVATIASection section2 = new ZALVATIASection();
            ZALVATIALabel label = section2.AddLabel();
            label.Value = "Seconda pagina: un'immagine.";
            label.Style.FontStyle = ZALVATIAItemStyle.eFontStyle.Italic;
            label.Style.FontColor = "#aa0000";
            page2.SubItems.Add(section2);

            // 40x40 canvas: the white background fills it all, and the circle of diameter 32 sits
            // 4 in from each side (4 + 32 + 4 = 40).
            Bitmap bitmap = new Bitmap(40, 40);
            // The Graphics is disposed before the bitmap is handed to the image item, so drawing
            // is finished by then.
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                g.FillEllipse(Brushes.SteelBlue, 4, 4, 32, 32);
            }
            ZALVATIAImage image = new ZALVATIAImage();
            image.Image = bitmap;
            // Width and height use the default Px unit, matching the bitmap's 40 pixels.
            image.Style.Width = 40;
            image.Style.Height = 40;
            image.Style.CssClass = "logo";
            section2.SubItems.Add(image);

            // Per the tests, the file gets exactly the string renderToHTML would return for the
            // same document.
            ZALVATIARendererHTML.renderToHTMLFile(doc, args[0]);
            Console.WriteLine("Written " + args[0]);

            return 0;
        }
    }
}
