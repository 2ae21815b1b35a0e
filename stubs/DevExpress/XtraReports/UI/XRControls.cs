// Stand-in for DevExpress XtraReports (not the real library): the report controls the stand-in lays out: text
// labels, pictures, tables of text cells and page breaks. Sizes are in hundredths of an inch (the report unit),
// font sizes in points.
using System.Collections.Generic;
using System.Drawing;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraReports.UI
{
    public abstract class XRControl
    {
    }

    /// <summary>
    /// Text over the band's width, wrapped at word ends and at line breaks.
    /// </summary>
    public class XRLabel : XRControl
    {
        public string Text { get; set; } = string.Empty;

        /// <summary>
        /// Null gives Arial 10 pt.
        /// </summary>
        public Font Font { get; set; }

        public TextAlignment TextAlignment { get; set; } = TextAlignment.TopLeft;
    }

    /// <summary>
    /// A picture over the band's width, zoomed to keep its aspect; a set HeightF limits its height.
    /// </summary>
    public class XRPictureBox : XRControl
    {
        public Image Image { get; set; }

        public float HeightF { get; set; }
    }

    /// <summary>
    /// Rows of text cells over the band's width; a row that does not fit on the page goes on the next one.
    /// </summary>
    public class XRTable : XRControl
    {
        public List<XRTableRow> Rows { get; } = new List<XRTableRow>();

        public BorderSide Borders { get; set; } = BorderSide.None;
    }

    public class XRTableRow
    {
        public List<XRTableCell> Cells { get; } = new List<XRTableCell>();
    }

    /// <summary>
    /// A text cell; its WidthF is its share of the row's width (cells without one count as 100).
    /// </summary>
    public class XRTableCell : XRLabel
    {
        public float WidthF { get; set; }
    }

    /// <summary>
    /// What follows it starts on a new page.
    /// </summary>
    public class XRPageBreak : XRControl
    {
    }
}
