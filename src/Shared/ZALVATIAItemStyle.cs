/*
 * Holds one item's presentation settings: size and unit, font, alignment, borders, margins,
 * padding, page break, overflow and CSS class. Defaults leave everything unset: None enums, empty
 * strings, zero numbers, null width and height, and the Px unit.
 */
using System;

namespace ZALVATIA.Reporting.Shared
{
    /// <summary>
    /// Stile di un elemento; i nomi degli enum in minuscolo sono le parole chiave CSS.
    /// </summary>
    public class ZALVATIAItemStyle
    {
        /// <summary>
        /// getUnitString returns these names with their capital letter, so Mm gives "Mm", as the
        /// tests' margin output shows.
        /// </summary>
        public enum eUnit
        {
            Px,
            Mm,
            Cm,
            Pt
        }

        public enum eFontStyle
        {
            /// <summary>
            /// None means no font rule; the tests show a label with default style rendering an
            /// empty style attribute.
            /// </summary>
            None,
            Bold,
            Italic,
            Underline
        }

        public enum eHAlign
        {
            None,
            Left,
            Center,
            Right,
            Justify
        }

        public enum eVAlign
        {
            None,
            Top,
            Middle,
            Bottom
        }

        public enum eBorderStyle
        {
            None,
            SingleLine,
            Dashed
        }

        /// <summary>
        /// Null means not set, so a size can be told apart from an explicit 0.
        /// </summary>
        public double? Height { get; set; }
        public double? Width { get; set; }
        public eUnit Unit { get; set; } = eUnit.Px;

        public string BackColor { get; set; } = String.Empty;
        public string FontFamily { get; set; } = String.Empty;
        public double FontSize { get; set; }
        public eFontStyle FontStyle { get; set; } = eFontStyle.None;
        public string FontColor { get; set; } = String.Empty;

        public eHAlign HAlign { get; set; } = eHAlign.None;
        public eVAlign VAlign { get; set; } = eVAlign.None;

        /// <summary>
        /// Per the tests, once any one side has a style, all four sides are written, with unset
        /// sides as none.
        /// </summary>
        public eBorderStyle? BorderTopStyle { get; set; } = eBorderStyle.None;
        public eBorderStyle? BorderRightStyle { get; set; } = eBorderStyle.None;
        public eBorderStyle? BorderBottomStyle { get; set; } = eBorderStyle.None;
        public eBorderStyle? BorderLeftStyle { get; set; } = eBorderStyle.None;
        /// <summary>
        /// Widths default to 0; per the tests they are written in px whatever the Unit.
        /// </summary>
        public double BorderTop { get; set; }
        public double BorderRight { get; set; }
        public double BorderBottom { get; set; }
        public double BorderLeft { get; set; }
        public string BorderColor { get; set; } = String.Empty;

        /// <summary>
        /// Per the tests, margins are written only when one is not zero, and then all four are
        /// written.
        /// </summary>
        public double MarginTop { get; set; }
        public double MarginRight { get; set; }
        public double MarginBottom { get; set; }
        public double MarginLeft { get; set; }

        public double PaddingTop { get; set; }
        public double PaddingRight { get; set; }
        public double PaddingBottom { get; set; }
        public double PaddingLeft { get; set; }

        public bool PageBreak { get; set; }
        public bool OverflowY { get; set; }

        public string CssClass { get; set; } = String.Empty;

        // Nome dell'unità di misura dello stile
        public string getUnitString()
        {
            // Enum.ToString gives the member name, so the text does not depend on the current
            // culture.
            return Unit.ToString();
        }
    }
}
