/*
 * Turns a ZALVATIADocument tree into one HTML string by loading an embedded HTML template and
 * replacing its #BODY marker with markup built recursively. renderItem sends each node to a render
 * method chosen by its runtime type name, and container renderers call renderItem again for their
 * children, so the walk is depth-first in SubItems order. Each element's inline CSS comes from
 * renderStyle, and text passes through replaceSpecialCharsHtml. Table rendering keeps span
 * bookkeeping in static fields, which renderTable clears and renderTableItem updates as cells are
 * visited in row order.
 */
using System;
using System.Text;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using ZALVATIA.Reporting.Shared;

namespace ZALVATIA.Reporting.Renders.Html
{
    public static class ZALVATIARendererHTML
    {
        /// <summary>
        /// Number of following cells in the current row still covered by an earlier cell's colspan;
        /// while it is above zero, each visited cell is dropped and the counter goes down by one.
        /// </summary>
        private static int _ColSpan = 0;
        /// <summary>
        /// Maps a column index to the number of later rows in which that column is still covered by
        /// a rowspan from above; a missing key or a value of zero means the column is free.
        /// </summary>
        private static IDictionary<int, int> _RowSpan = new Dictionary<int, int>();
        private static Double _Height = 0;

        /// <summary>
        /// calculateLayout runs before renderItem, so the tree is laid out before any markup is
        /// produced from it.
        /// </summary>
        public static string renderToHTML(ZALVATIADocument doc)
        {
            #region Init dei blocchi di stile

            // The template is an embedded resource addressed by its full manifest name; if the
            // name does not match, GetManifestResourceStream returns null and the StreamReader
            // constructor throws ArgumentNullException.
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();


            using StreamReader str = new StreamReader(assembly.GetManifestResourceStream("ZALVATIA.Reporting.Renders.Html.ZALVATIADocument.html"));
            #endregion            


            StringBuilder sb = new StringBuilder();
            // The later Replace substitutes every occurrence of #BODY in the template, not only
            // the first.
            sb.Append(str.ReadToEnd());

            // Calcolo il layout del documento
            doc.calculateLayout();


            // Recupero e processo il valore del tag #BODY e lo sostituisco
            sb.Replace("#BODY", renderItem(doc));


            _Height = 0;


            return sb.ToString();
        }

        /// <summary>
        /// File.WriteAllText creates or overwrites the file at FilePath and writes UTF-8 without a
        /// byte order mark.
        /// </summary>
        public static void renderToHTMLFile(ZALVATIADocument Doc, string FilePath)
        {
            string EPSHTML = renderToHTML(Doc);
            File.WriteAllText(FilePath, EPSHTML);
        }

        /// <summary>
        /// Matching is on the exact runtime type name, so a subclass with a different name, or any
        /// type not listed, yields an empty string rather than an error. Header and section share
        /// one renderer.
        /// </summary>
        private static string renderItem(ZALVATIAItem item)
        {
            StringBuilder sb = new StringBuilder();

            switch (item.GetType().Name)
            {
                case "ZALVATIADocument":
                    sb.Append(renderDocument(item));
                    break;
                case "ZALVATIAHeader":
                case "ZALVATIASection":
                    sb.Append(renderSection(item));
                    break;
                case "ZALVATIAFooter":
                    sb.Append(renderFooter(item));
                    break;
                case "ZALVATIALabel":
                    sb.Append(renderLabel(item));
                    break;
                case "ZALVATIAImage":
                    sb.Append(renderImage(item));
                    break;
                case "ZALVATIATable":
                    sb.Append(renderTable(item));
                    break;
                case "ZALVATIATableCell":
                case "ZALVATIATableRow":
                    sb.Append(renderTableItem(item));
                    break;
            }

            return sb.ToString();
        }

        /// <summary>
        /// The default style's enum name becomes the body's CSS class so the template's stylesheet
        /// can select on it; None leaves the class attribute empty.
        /// </summary>
        private static string renderDocument(ZALVATIAItem item)
        {
            ZALVATIADocument doc = (ZALVATIADocument)item;
            StringBuilder sb = new StringBuilder();

            // Trasformo lo stile predefinito in classe per il css
            string css_class = "";
            if (doc.DefaultStyle != ZALVATIADocument.eDefaultStyles.None)
                css_class = doc.DefaultStyle.ToString();

            sb.AppendLine(string.Format("<body {0} class='{1}' >", renderStyle(doc.Style), css_class));


            foreach (ZALVATIAPage page in doc.Pages)
            {
                sb.AppendLine(string.Format("{0}", renderPage(page)));
            }

            sb.Append("</body>");

            return sb.ToString();
        }

        /// <summary>
        /// Output order is opening div, document header, page items, closing div, then document
        /// footer, so the header sits inside the page div while the footer follows it, and both
        /// repeat for every page. The page's Parent must be the ZALVATIADocument, otherwise the
        /// cast throws InvalidCastException.
        /// </summary>
        private static string renderPage(ZALVATIAPage page)
        {
            StringBuilder sb = new StringBuilder();

            // The Id value carries a leading '#' and is HTML-encoded because it sits inside a
            // single-quoted attribute; an empty name omits the attribute.
            sb.AppendLine(string.Format("\t<div {0} {1}>",
                page.Name.Equals(String.Empty) ? String.Empty : String.Format("Id='#{0}'", System.Net.WebUtility.HtmlEncode(page.Name)),
                renderStyle(page.Style)));

            // Aggiungo l'intestazione della pagina            
            sb.Append(renderItem(((ZALVATIADocument)page.Parent).Header));

            foreach (ZALVATIAItem item in page.SubItems)
            {
                sb.AppendLine(String.Format("\t\t{0}", renderItem(item)));
            }
            sb.AppendLine("\t</div>");

            sb.Append(renderItem(((ZALVATIADocument)page.Parent).Footer));

            return sb.ToString();
        }

        /// <summary>
        /// Children are written before the item's own Value, so a section holding both shows its
        /// text after its sub-items. Value is compared through Equals, so it must not be null here.
        /// </summary>
        private static string renderSection(ZALVATIAItem item)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine(String.Format("\t<div {0} {1}>",
                item.Name.Equals(String.Empty) ? String.Empty : String.Format("Id='#{0}'", System.Net.WebUtility.HtmlEncode(item.Name)),
                renderStyle(item.Style)));

            foreach (ZALVATIAItem support in item.SubItems)
            {
                sb.AppendLine(String.Format("\t\t{0}", renderItem(support)));
            }
            
            
            if (!item.Value.Equals(String.Empty))
            {
                sb.AppendLine(String.Format("\t\t{0}", replaceSpecialCharsHtml(item.Value)));
            }


            
            
            
            
            
            sb.AppendLine("\t</div>");

            return sb.ToString();
        }

        /// <summary>
        /// Same structure as renderSection, plus a footer class attribute after the style so the
        /// template's CSS can target footer content.
        /// </summary>
        private static string renderFooter(ZALVATIAItem item)
        {
            StringBuilder sb = new StringBuilder();

            // Aggiunta della classe CSS per stampare elementi nel footer
            sb.AppendLine(String.Format("\t<div {0} {1} {2}>",
                item.Name.Equals(String.Empty) ? String.Empty : String.Format("Id='#{0}'", System.Net.WebUtility.HtmlEncode(item.Name)),
                renderStyle(item.Style),"class='footer'"));


            foreach (ZALVATIAItem support in item.SubItems)
            {                

                sb.AppendLine(String.Format("\t\t{0}", renderItem(support)));
            }


            if (!item.Value.Equals(String.Empty))
            {
                sb.AppendLine(String.Format("\t\t{0}", replaceSpecialCharsHtml(item.Value)));
            }

            sb.AppendLine("\t</div>");


            return sb.ToString();
        }

        /// <summary>
        /// The value goes through replaceSpecialCharsHtml, so it is encoded and escaped newline
        /// sequences become line breaks.
        /// </summary>
        private static string renderLabel(ZALVATIAItem item)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine(string.Format("<label {0}>{1}</label>", renderStyle(item.Style), replaceSpecialCharsHtml(item.Value)));

            return sb.ToString();
        }

        /// <summary>
        /// The image is embedded inline: it is saved as PNG into memory, base64-encoded and used as
        /// a data URL for the div's background, scaled with contain so it fits the width and height
        /// taken from the item style.
        /// </summary>
        private static string renderImage(ZALVATIAItem item)
        {
            StringBuilder sb = new StringBuilder();
            #region api new version

            MemoryStream mstr = new MemoryStream();            
            ((ZALVATIAImage)item).Image.Save(mstr, System.Drawing.Imaging.ImageFormat.Png);

            // For "style='width:40px; '" the search starts at index 7, finds the final quote, and
            // the background declarations land after "width:40px; ", which already ends with a
            // separator.
            string style = renderStyle(item.Style);
            // The image declarations go before the closing quote of the style attribute, which is
            // the first quote after "style='" (values are encoded) whether or not a class follows.
            style = style.Insert(style.IndexOf('\'', "style='".Length), string.Format("background-image: url(data:image/png;base64,{0}); background-size: contain; background-repeat: no-repeat; display:inline-block", Convert.ToBase64String(mstr.ToArray())));

            #endregion
            sb.AppendLine(String.Format("<div {0}></div>",style));

            return sb.ToString();
        }

        /// <summary>
        /// Clearing _RowSpan first stops row spans left from a previous table, which are keyed only
        /// by column, from hiding cells of this one.
        /// </summary>
        private static string renderTable(ZALVATIAItem item)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine(string.Format("<table {0}>", renderStyle(item.Style)));

            // Sistemo i valori impostati prima di iniziare a disegnare la tabella
            _RowSpan.Clear();

            foreach (ZALVATIAItem support in item.SubItems)
            {
                sb.AppendLine(string.Format("\t{0}", renderItem(support)));
            }

            sb.AppendLine("</table>");

            return sb.ToString();
        }

        /// <summary>
        /// Rows open a tr and render their cells; each cell is either written, skipped as covered
        /// by a colspan, or skipped as covered by a rowspan, decided from the static counters.
        /// </summary>
        private static string renderTableItem(ZALVATIAItem item)
        {
            StringBuilder sb = new StringBuilder();

            switch (item.GetType().Name)
            {
                case "ZALVATIATableCell":
                    ZALVATIATableCell cell = (ZALVATIATableCell)item;

                    // Example: a cell at column 0 with ColSpan 3 and RowSpan 2 writes colspan='3'
                    // rowspan='2', sets _ColSpan to 2 and _RowSpan[0], [1] and [2] to 1; the next
                    // two cells in the row are dropped by the colspan counter, and in the next row
                    // the cells at columns 0 to 2 each bring their entry to 0 and are dropped. The
                    // model must therefore hold a cell object for every covered grid position.
                    if (_ColSpan.Equals(0))
                    {
                        if (_RowSpan.ContainsKey(cell.Column) == false || _RowSpan[cell.Column].Equals(0))
                        {
                            sb.AppendLine(string.Format("<td {0}{1}{2}>",
                                renderStyle(item.Style),
                                (cell.ColSpan > 1 ? string.Format(" colspan='{0}'", cell.ColSpan) : string.Empty),
                                (cell.RowSpan > 1 ? string.Format(" rowspan='{0}'", cell.RowSpan) : string.Empty)));

                            // In this branch _ColSpan is already 0, so a single-column cell leaves
                            // it at 0.
                            _ColSpan = cell.ColSpan <= 1 ? _ColSpan : cell.ColSpan - 1;

                            // Imposto la variabile di controllo dello spanning di righe
                            if (cell.RowSpan > 0)
                            {
                                // A RowSpan of 1 stores 0, which covers no later row; a RowSpan of
                                // 0 or less leaves the entry as it was.
                                if (_RowSpan.ContainsKey(cell.Column))
                                    _RowSpan[cell.Column] = cell.RowSpan - 1;
                                else
                                    _RowSpan.Add(cell.Column, cell.RowSpan - 1);

                                // Uso questa tecnica anche per il ColSpan per rendere invisibile le celle successive se non ci sono altri valori di ColSpan
                                if (cell.ColSpan > 1)
                                {
                                    // Each extra column under the colspan gets the same remaining
                                    // row count, so the merged block is hidden across its full
                                    // width in later rows.
                                    for (int i = 1; i < cell.ColSpan; i++)
                                    {
                                        if (_RowSpan.ContainsKey(cell.Column + i))
                                            _RowSpan[cell.Column + i] = cell.RowSpan - 1;
                                        else
                                            _RowSpan.Add(cell.Column + i, cell.RowSpan - 1);
                                    }
                                }
                            }

                            // Inserisco i contenuti della cella facendo un wrapping sezione -> contenuto
                            ZALVATIASection section = new ZALVATIASection();

                            // The cell content is wrapped in a new section whose overflow-y is
                            // hidden, so content taller than the cell is clipped.
                            section.Style.OverflowY = true; // Imposto la gestione del clip dell'Html per gestire overflow

                            foreach (ZALVATIAItem support in item.SubItems)
                            {
                                section.SubItems.Add(support);
                            }

                            if (item.Value != null && !item.Value.Equals(string.Empty))
                            {
                                // The value becomes a label child rather than the section's Value,
                                // so it renders through renderLabel after the cell's other
                                // sub-items.
                                section.AddLabel().Value = item.Value;
                            }

                            sb.Append(string.Format("\t{0}", renderSection(section)));
                            section = null;

                            sb.AppendLine("</td>");
                        }
                        else
                        {
                            // The covered cell consumes one skipped row for its column.
                            _RowSpan[cell.Column]--;
                        }
                    }
                    else
                        _ColSpan--;

                    cell = null;
                    break;
                case "ZALVATIATableRow":
                    sb.AppendLine(String.Format("<tr {0}>", renderStyle(item.Style)));
                    foreach (ZALVATIAItem support in item.SubItems)
                    {
                        sb.AppendLine(String.Format("\t{0}", renderItem(support)));
                    }
                    sb.AppendLine("</tr>");
                    break;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Always returns a single-quoted style attribute, which may be empty as "style=''",
        /// followed by a class attribute only when CssClass is non-empty. Every declaration ends
        /// with "; ", which renderImage relies on when it appends after them. Numbers use the
        /// invariant culture, so decimals carry a dot whatever the thread culture.
        /// </summary>
        private static string renderStyle(Shared.ZALVATIAItemStyle style)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("style='");

            // Height and width use the style's unit string lowercased; a Height of 12.5 gives
            // "height:12.5" followed by that unit.
            if (style.Height.HasValue)
                sb.AppendFormat(CultureInfo.InvariantCulture, "height:{0}{1}; ", style.Height, style.getUnitString().ToLower());

            if (style.Width.HasValue)
                sb.AppendFormat(CultureInfo.InvariantCulture, "width:{0}{1}; ", style.Width, style.getUnitString().ToLower());

            // Colors and font names are HTML-encoded because they sit inside the single-quoted
            // attribute, so a quote in the value becomes &#39; instead of ending the attribute.
            if (!style.BackColor.Equals(String.Empty))
                sb.AppendFormat("background-color:{0}; ", System.Net.WebUtility.HtmlEncode(style.BackColor));

            if (!style.FontFamily.Equals(String.Empty))
                sb.AppendFormat("font-family:{0}; ", System.Net.WebUtility.HtmlEncode(style.FontFamily));

            // Font size is always in pixels, whatever unit the style uses.
            if (style.FontSize > 0)
                sb.AppendFormat(CultureInfo.InvariantCulture, "font-size:{0}{1}; ", style.FontSize, "px");

            // Only one of bold, italic or underline can apply; the lowercased enum names match the
            // CSS keywords bold, italic and underline.
            switch (style.FontStyle)
            {
                case Shared.ZALVATIAItemStyle.eFontStyle.Bold:
                    sb.AppendFormat("font-weight:{0}; ", style.FontStyle.ToString().ToLower());
                    break;
                case Shared.ZALVATIAItemStyle.eFontStyle.Italic:
                    sb.AppendFormat("font-style:{0}; ", style.FontStyle.ToString().ToLower());
                    break;
                case Shared.ZALVATIAItemStyle.eFontStyle.Underline:
                    sb.AppendFormat("text-decoration:{0}; ", style.FontStyle.ToString().ToLower());
                    break;
            }

            if (!style.FontColor.Equals(String.Empty))
                sb.AppendFormat("color:{0}; ", System.Net.WebUtility.HtmlEncode(style.FontColor));

            if (style.HAlign != ZALVATIAItemStyle.eHAlign.None)
                sb.AppendFormat("text-align:{0}; ", style.HAlign.ToString().ToLower());

            if (style.VAlign != ZALVATIAItemStyle.eVAlign.None)
                sb.AppendFormat("vertical-align:{0}; ", style.VAlign.ToString().ToLower());

            // Border declarations are written only when at least one side has a style other than
            // None; widths are always pixels, listed top, right, bottom, left as CSS expects.
            if (checkBorderDefine(style))
            {
                sb.AppendFormat("border-style: {0} {1} {2} {3}; ",
                    renderBorderStyle(style.BorderTopStyle),
                    renderBorderStyle(style.BorderRightStyle),
                    renderBorderStyle(style.BorderBottomStyle),
                    renderBorderStyle(style.BorderLeftStyle));

                sb.AppendFormat(CultureInfo.InvariantCulture, "border-width: {0}{4} {1}{4} {2}{4} {3}{4}; ",
                    style.BorderTop, style.BorderRight, style.BorderBottom, style.BorderLeft, "px");

                sb.AppendFormat("border-color: {0}; ", System.Net.WebUtility.HtmlEncode(Convert.ToString(style.BorderColor)));
            }

            // Margin and padding are emitted only when some side is non-zero, in top, right,
            // bottom, left order with the style's unit.
            if (checkMarginDefine(style))
                sb.AppendFormat(CultureInfo.InvariantCulture, "margin: {0}{4} {1}{4} {2}{4} {3}{4}; ", style.MarginTop, style.MarginRight, style.MarginBottom, style.MarginLeft, style.getUnitString());

            if (checkPaddingDefine(style))
                sb.AppendFormat(CultureInfo.InvariantCulture, "padding: {0}{4} {1}{4} {2}{4} {3}{4}; ", style.PaddingTop, style.PaddingRight, style.PaddingBottom, style.PaddingLeft, style.getUnitString());

            if (style.PageBreak)
                sb.AppendFormat("page-break-after: always; ");

            // renderTableItem sets this on the section that wraps each cell's content.
            if (style.OverflowY)
                sb.AppendFormat("overflow-y: hidden; ");
            
            

            sb.Append("'");

            // Aggiungo la classe Css per la stylistica dell'elemento
            if (style.CssClass.Length > 0)
                sb.AppendFormat(" class='{0}'", System.Net.WebUtility.HtmlEncode(style.CssClass));

            return sb.ToString();
        }

        /// <summary>
        /// True when any side's border style differs from None.
        /// </summary>
        private static bool checkBorderDefine(ZALVATIAItemStyle style)
        {
            if (style.BorderTopStyle != ZALVATIAItemStyle.eBorderStyle.None ||
                 style.BorderRightStyle != ZALVATIAItemStyle.eBorderStyle.None ||
                 style.BorderBottomStyle != ZALVATIAItemStyle.eBorderStyle.None ||
                 style.BorderLeftStyle != ZALVATIAItemStyle.eBorderStyle.None)
                return true;

            return false;
        }

        private static bool checkMarginDefine(ZALVATIAItemStyle style)
        {
            if (style.MarginTop != 0 ||
                style.MarginBottom != 0 ||
                style.MarginLeft != 0 ||
                style.MarginRight != 0)
                return true;

            return false;
        }

        private static bool checkPaddingDefine(ZALVATIAItemStyle style)
        {
            if (style.PaddingTop != 0 ||
                style.PaddingBottom != 0 ||
                style.PaddingLeft != 0 ||
                style.PaddingRight != 0)
                return true;

            return false;
        }

        /// <summary>
        /// Maps a border value to its CSS keyword; a missing value or any value not listed yields
        /// an empty string, which leaves that side's slot blank in the border-style shorthand.
        /// </summary>
        private static string renderBorderStyle(ZALVATIAItemStyle.eBorderStyle? BorderStyle)
        {
            string retVal = "";

            if (BorderStyle.HasValue)
            {
                switch (BorderStyle)
                {
                    case ZALVATIAItemStyle.eBorderStyle.None:
                        retVal = "none";
                        break;
                    case ZALVATIAItemStyle.eBorderStyle.SingleLine:
                        retVal = "solid";
                        break;
                    case ZALVATIAItemStyle.eBorderStyle.Dashed:
                        retVal = "dashed";
                        break;
                    default:
                        break;
                }
            }

            return retVal;
        }


        // Metodo per sostituire nella stringa i caratteri speciali
        public static string replaceSpecialCharsHtml(string testo)
        {
            // Null and empty strings are returned unchanged.
            if (testo != null && !testo.Equals(String.Empty))
            {
                // Encoding runs before the replacements, so the <br/> tags inserted afterwards are
                // not encoded themselves.
                testo = System.Net.WebUtility.HtmlEncode(testo);

                //Creo dizionario di sostituzioni

                Dictionary<String, String> dict_repl = new Dictionary<string, string>
                    {
                        { "°",  "&#176;" },  
                        { "à",  "&#224;" },
                        { "è",  "&#232;" },
                        { "é",  "&#233;" },                        
                        { "ì",  "&#236;" },                        
                        { "ò",  "&#242;" },
                        { "ù",  "&#249;"},
                        { "\\n",  "<br/>"}
                    };


                // The loop only checks whether any key occurs; on the first hit it applies every
                // replacement to the whole text and stops, and if no key occurs the encoded text
                // is returned as it is.
                bool trovato = false;
                // The "\\n" key is a backslash followed by n, not a newline character, so only
                // that two-character sequence becomes <br/>; real line breaks are left as they
                // are.
                foreach (var k in dict_repl)
                {
                    trovato |= testo.Contains(k.Key);
                    if (trovato)
                    {
                        foreach (var kk in dict_repl)
                            testo = testo.Replace(kk.Key, kk.Value);
                        break;
                    }
                }
            }
            return testo;
        }

    }
}
