/*
 * xUnit tests that build small documents, render them to an HTML string and check exact fragments
 * of the output. Two helpers build fixtures: a one-page document and a grid of uniquely named
 * cells. The merged-cell test relies on span bookkeeping being reset between tables. The culture
 * test swaps the current culture and restores it in a finally block.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;
using ZALVATIA.Reporting.Renders.Html;
using ZALVATIA.Reporting.Shared;

namespace ZALVATIA.Reporting.Tests
{
    // Una sola classe: il renderer tiene lo stato degli span in campi statici
    public class ZALVATIARendererHTMLTests
    {
        /// <summary>
        /// Puts the given items on a single page; header and footer stay empty and DefaultStyle
        /// stays None.
        /// </summary>
        private static ZALVATIADocument onePage(params ZALVATIAItem[] items)
        {
            ZALVATIADocument doc = new ZALVATIADocument();
            ZALVATIAPage page = new ZALVATIAPage();
            page.SubItems.AddRange(items);
            doc.Pages.Add(page);
            return doc;
        }

        /// <summary>
        /// Cell values are prefix, row and column, zero-based, so table("a", 3, 3) yields ar0c0 to
        /// ar2c2. Because the names are unique, the asserts can tell exactly which cells were
        /// rendered.
        /// </summary>
        private static ZALVATIATable table(string prefix, int rows, int columns)
        {
            ZALVATIATable table = new ZALVATIATable();
            for (int r = 0; r < rows; r++)
            {
                ZALVATIATableRow row = new ZALVATIATableRow();
                for (int c = 0; c < columns; c++)
                    row.SubItems.Add(new ZALVATIATableCell { Value = string.Format("{0}r{1}c{2}", prefix, r, c) });
                table.SubItems.Add(row);
            }
            return table;
        }

        [Fact]
        public void Document_renders_body_in_template_with_header_and_footer_on_each_page()
        {
            ZALVATIADocument doc = new ZALVATIADocument { DefaultStyle = ZALVATIADocument.eDefaultStyles.Standard };
            doc.Header.AddLabel().Value = "Head";
            doc.Footer.AddLabel().Value = "Foot";
            for (int i = 1; i <= 2; i++)
            {
                ZALVATIAPage page = new ZALVATIAPage { Name = "p" + i };
                ZALVATIASection section = new ZALVATIASection();
                ZALVATIALabel label = section.AddLabel();
                label.Value = "Text " + i;
                label.Style.FontStyle = ZALVATIAItemStyle.eFontStyle.Bold;
                page.SubItems.Add(section);
                doc.Pages.Add(page);
            }

            string html = ZALVATIARendererHTML.renderToHTML(doc);

            Assert.StartsWith("<!DOCTYPE html>", html);
            Assert.Contains(".Standard", html);
            // No "#BODY" text may remain anywhere in the output.
            Assert.DoesNotContain("#BODY", html);
            Assert.Contains("<body style='' class='Standard' >", html);
            // A page's Name appears as its div Id with a leading '#'.
            Assert.Contains("<div Id='#p1' style=''>", html);
            Assert.Contains("<label style='font-weight:bold; '>Text 2</label>", html);
            // Two pages, so header and footer must each be emitted twice.
            Assert.Equal(2, Regex.Matches(html, "Head</label>").Count);
            Assert.Equal(2, Regex.Matches(html, "class='footer'>").Count);
            // On the first page the header comes before the body text and the body text before the
            // footer.
            Assert.True(html.IndexOf("Head") < html.IndexOf("Text 1") && html.IndexOf("Text 1") < html.IndexOf("Foot"));
        }

        [Fact]
        public void Spanning_cell_gets_colspan_and_rowspan_and_covered_cells_are_left_out()
        {
            // A 2x2 span on ar0c0 covers ar0c1, ar1c0 and ar1c1.
            ZALVATIATable spanned = table("a", 3, 3);
            ZALVATIATableCell first = (ZALVATIATableCell)spanned.SubItems[0].SubItems[0];
            first.ColSpan = 2;
            first.RowSpan = 2;
            // L'ultima riga ha una cella che sborda oltre la tabella: uno span resta in sospeso
            ((ZALVATIATableCell)spanned.SubItems[2].SubItems[0]).RowSpan = 2;

            // Table b follows table a on the same page, so any span left pending by a's last row
            // would show up as missing b cells.
            string html = ZALVATIARendererHTML.renderToHTML(onePage(spanned, table("b", 2, 2)));

            Assert.Contains("<td style='' colspan='2' rowspan='2'>", html);
            foreach (string covered in new[] { "ar0c1", "ar1c0", "ar1c1" })
                Assert.DoesNotContain(covered, html);
            // Table a yields 2 + 1 + 3 = 6 cells, which is where the 6 in the count below comes
            // from.
            foreach (string kept in new[] { "ar0c0", "ar0c2", "ar1c2", "ar2c0", "ar2c1", "ar2c2", "br0c0", "br0c1", "br1c0", "br1c1" })
                Assert.Contains(kept, html);

            // La tabella successiva riparte pulita: tutte le sue 4 celle
            Assert.Equal(6 + 4, Regex.Matches(html, "<td ").Count);
        }

        [Fact]
        public void Image_is_embedded_as_base64_png_inside_the_style_with_or_without_a_class()
        {
            // Runs once without a class, which must produce no class attribute, and once with
            // "logo".
            foreach (string cssClass in new[] { "", "logo" })
            {
                ZALVATIAImage image = new ZALVATIAImage { Image = new Bitmap(4, 4) };
                image.Style.Width = 20;
                image.Style.CssClass = cssClass;

                string html = ZALVATIARendererHTML.renderToHTML(onePage(image));

                // Group 1 captures the base64 payload and group 2 the optional class; width 20 in
                // the default unit gives 20px.
                Match m = Regex.Match(html, "<div style='width:20px; background-image: url\\(data:image/png;base64,([A-Za-z0-9+/=]+)\\); [^']*'( class='logo')?></div>");
                Assert.True(m.Success, html);
                Assert.Equal(cssClass.Length > 0, m.Groups[2].Success);
                byte[] png = Convert.FromBase64String(m.Groups[1].Value);
                // The range takes the first four decoded bytes, which must match the PNG
                // signature.
                Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[..4]);
            }
        }

        [Fact]
        public void File_holds_the_same_html()
        {
            ZALVATIADocument doc = onePage(new ZALVATIALabel { Value = "saved" });
            // A Guid file name avoids clashes in the shared temp folder; finally removes the file
            // even when the assert fails.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".html");
            try
            {
                ZALVATIARendererHTML.renderToHTMLFile(doc, path);
                // Rendering the same document twice must give identical text for this comparison
                // to hold.
                Assert.Equal(ZALVATIARendererHTML.renderToHTML(doc), File.ReadAllText(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void Special_chars_are_encoded_and_backslash_n_becomes_br()
        {
            // The input holds a literal backslash-n pair, which becomes a br tag; è becomes a
            // numeric entity and angle brackets become named ones.
            Assert.Equal("a &lt;b&gt; &#232;<br/>c", ZALVATIARendererHTML.replaceSpecialCharsHtml("a <b> è\\nc"));
            Assert.Equal("plain", ZALVATIARendererHTML.replaceSpecialCharsHtml("plain"));
            Assert.Equal("", ZALVATIARendererHTML.replaceSpecialCharsHtml(""));
            // Null input comes back as null, while empty input stays empty.
            Assert.Null(ZALVATIARendererHTML.replaceSpecialCharsHtml(null));
        }

        [Fact]
        public void Style_writes_all_borders_when_one_is_set_and_margins_and_padding_only_when_not_zero()
        {
            ZALVATIALabel plain = new ZALVATIALabel { Value = "plain" };
            ZALVATIALabel styled = new ZALVATIALabel { Value = "styled" };
            styled.Style.Unit = ZALVATIAItemStyle.eUnit.Mm;
            // With Unit Mm, the expected height is 10.5mm and the expected margin is 3.5Mm.
            styled.Style.Height = 10.5;
            styled.Style.BorderTopStyle = ZALVATIAItemStyle.eBorderStyle.Dashed;
            styled.Style.BorderTop = 2;
            styled.Style.MarginLeft = 3.5;
            styled.Style.BorderColor = "red";
            styled.Style.CssClass = "x";

            // Una cultura con la virgola decimale non deve entrare nel CSS
            CultureInfo current = CultureInfo.CurrentCulture;
            // A clone of the invariant culture with a comma separator would make any
            // culture-dependent formatting write 10,5 instead of 10.5.
            CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            CultureInfo.CurrentCulture = comma;
            string html;
            try
            {
                html = ZALVATIARendererHTML.renderToHTML(onePage(plain, styled));
            }
            finally
            {
                // Restored in finally so later tests do not run under the comma culture.
                CultureInfo.CurrentCulture = current;
            }

            // All defaults produce an empty style and no class attribute.
            Assert.Contains("<label style=''>plain</label>", html);
            // Only the top border is set, yet all four sides appear as dashed none none none and
            // 2px 0px 0px 0px. The margin likewise lists all four sides, with zeros.
            Assert.Contains("<label style='height:10.5mm; border-style: dashed none none none; border-width: 2px 0px 0px 0px; border-color: red; margin: 0Mm 0Mm 0Mm 3.5Mm; ' class='x'>styled</label>", html);
        }
    }
}
