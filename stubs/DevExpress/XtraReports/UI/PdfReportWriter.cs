// Stand-in for DevExpress XtraReports (not the real library): lays out a report's bands page by page and writes
// them as PDF through PDFsharp (portrait, 1 inch margins). Page header and footer bands stand on every page; the
// report header and detail bands flow below each other, text wrapped to the page width, a picture or table row
// that does not fit moved to the next page.
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using DevExpress.XtraPrinting;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace DevExpress.XtraReports.UI
{
    internal sealed class PdfReportWriter
    {
        private const double PointsPerReportUnit = 0.72; // a report unit is 1/100 inch, a point 1/72 inch
        private const double Spacing = 3;
        private const double CellPadding = 2;

        private static readonly object FontResolverLock = new object();

        /// <summary>
        /// Page sizes in hundredths of an inch (portrait).
        /// </summary>
        private static readonly Dictionary<PaperKind, (int Width, int Height)> PaperSizes = new Dictionary<PaperKind, (int, int)>
        {
            [PaperKind.Letter] = (850, 1100),
            [PaperKind.Legal] = (850, 1400),
            [PaperKind.Executive] = (725, 1050),
            [PaperKind.Tabloid] = (1100, 1700),
            [PaperKind.A3] = (1169, 1654),
            [PaperKind.A4] = (827, 1169),
            [PaperKind.A5] = (583, 827),
            [PaperKind.B4] = (1012, 1433),
            [PaperKind.B5] = (717, 1012),
        };

        private readonly XtraReport _report;
        private readonly bool _printBands;
        private readonly List<MemoryStream> _imageStreams = new List<MemoryStream>();

        private PdfDocument _document;
        private XGraphics _graphics;
        private XRect _content;
        private double _y;
        private double _bottom;
        private bool _fixedBand;

        public PdfReportWriter(XtraReport report, bool printBands)
        {
            _report = report;
            _printBands = printBands;
        }

        public void Write(Stream stream)
        {
            EnsureFontResolver();

            try
            {
                using (_document = new PdfDocument())
                {
                    NewPage();

                    if (_printBands)
                    {
                        foreach (Band band in FlowBands())
                        {
                            foreach (XRControl control in band.Controls)
                            {
                                Place(control);
                            }
                        }
                    }

                    _graphics.Dispose();
                    _document.Save(stream, closeStream: false);
                }
            }
            finally
            {
                _imageStreams.ForEach(imageStream => imageStream.Dispose());
            }
        }

        private IEnumerable<Band> FlowBands()
        {
            return _report.Bands.OfType<ReportHeaderBand>().Concat<Band>(_report.Bands.OfType<DetailBand>());
        }

        private void NewPage()
        {
            _graphics?.Dispose();

            if (!PaperSizes.TryGetValue(_report.PaperKind, out (int Width, int Height) size))
            {
                throw new NotSupportedException($"The paper kind {_report.PaperKind} is not supported.");
            }

            PdfPage page = _document.AddPage();
            double width = size.Width * PointsPerReportUnit;
            double height = size.Height * PointsPerReportUnit;
            page.Width = XUnit.FromPoint(width);
            page.Height = XUnit.FromPoint(height);
            _graphics = XGraphics.FromPdfPage(page);

            double margin = 100 * PointsPerReportUnit;
            _content = new XRect(margin, margin, width - 2 * margin, height - 2 * margin);

            if (!_printBands)
            {
                return;
            }

            // The page footer is placed at the page's bottom; the flow stops above it.
            _fixedBand = true;
            Band footer = _report.Bands.OfType<PageFooterBand>().FirstOrDefault();
            double footerHeight = footer == null ? 0 : MeasureFixedBand(footer);
            _y = _content.Bottom - footerHeight;
            _bottom = _content.Bottom;
            PlaceAll(footer);

            _y = _content.Top;
            _bottom = _content.Bottom - footerHeight;
            PlaceAll(_report.Bands.OfType<PageHeaderBand>().FirstOrDefault());
            _fixedBand = false;
        }

        private void PlaceAll(Band band)
        {
            if (band == null)
            {
                return;
            }

            foreach (XRControl control in band.Controls)
            {
                Place(control);
            }
        }

        private double MeasureFixedBand(Band band)
        {
            return band.Controls.Sum(control => control switch
            {
                XRTable table => table.Rows.Sum(row => RowHeight(row, CellWidths(row))) + Spacing,
                XRLabel label => WrapLines(label, _content.Width).Count * LineHeight(label) + Spacing,
                XRPictureBox picture when picture.Image != null => PictureSize(picture).Height + Spacing,
                _ => 0,
            });
        }

        private void Place(XRControl control)
        {
            switch (control)
            {
                case XRPageBreak _:
                    if (!_fixedBand)
                    {
                        NewPage();
                    }

                    break;

                case XRTable table:
                    PlaceTable(table);
                    break;

                case XRLabel label:
                    PlaceLabel(label);
                    break;

                case XRPictureBox picture:
                    PlacePicture(picture);
                    break;
            }
        }

        private void PlaceLabel(XRLabel label)
        {
            XFont font = ToXFont(label);
            double lineHeight = LineHeight(label);

            foreach (string line in WrapLines(label, _content.Width))
            {
                MakeRoom(lineHeight);
                _graphics.DrawString(line, font, XBrushes.Black, new XRect(_content.Left, _y, _content.Width, lineHeight), ToFormat(label.TextAlignment));
                _y += lineHeight;
            }

            _y += Spacing;
        }

        private void PlacePicture(XRPictureBox picture)
        {
            if (picture.Image == null)
            {
                return;
            }

            XSize size = PictureSize(picture);
            MakeRoom(size.Height);

            // The picture still higher than the room left on an empty page is zoomed down to it.
            double room = _bottom - _y;
            if (size.Height > room)
            {
                size = new XSize(size.Width * room / size.Height, room);
            }

            var imageStream = new MemoryStream();
            _imageStreams.Add(imageStream);
            picture.Image.Save(imageStream, ImageFormat.Png);
            imageStream.Position = 0;

            using (XImage image = XImage.FromStream(imageStream))
            {
                _graphics.DrawImage(image, _content.Left + (_content.Width - size.Width) / 2, _y, size.Width, size.Height);
            }

            _y += size.Height + Spacing;
        }

        private XSize PictureSize(XRPictureBox picture)
        {
            double width = _content.Width;
            double aspect = picture.Image.Width == 0 ? 1 : (double)picture.Image.Height / picture.Image.Width;
            double height = width * aspect;

            if (picture.HeightF > 0 && height > picture.HeightF * PointsPerReportUnit)
            {
                height = picture.HeightF * PointsPerReportUnit;
                width = height / aspect;
            }

            return new XSize(width, height);
        }

        private void PlaceTable(XRTable table)
        {
            foreach (XRTableRow row in table.Rows)
            {
                double[] widths = CellWidths(row);
                double height = RowHeight(row, widths);
                MakeRoom(height);

                double x = _content.Left;
                for (int i = 0; i < row.Cells.Count; i++)
                {
                    XRTableCell cell = row.Cells[i];
                    var cellRect = new XRect(x, _y, widths[i], height);
                    DrawBorders(table.Borders, cellRect);

                    XFont font = ToXFont(cell);
                    double lineHeight = LineHeight(cell);
                    double lineY = _y + CellPadding;
                    foreach (string line in WrapLines(cell, widths[i] - 2 * CellPadding))
                    {
                        _graphics.DrawString(line, font, XBrushes.Black, new XRect(x + CellPadding, lineY, widths[i] - 2 * CellPadding, lineHeight), ToFormat(cell.TextAlignment));
                        lineY += lineHeight;
                    }

                    x += widths[i];
                }

                _y += height;
            }

            _y += Spacing;
        }

        private double[] CellWidths(XRTableRow row)
        {
            double[] shares = row.Cells.Select(cell => cell.WidthF > 0 ? cell.WidthF : 100.0).ToArray();
            double total = shares.Sum();
            return shares.Select(share => _content.Width * share / total).ToArray();
        }

        private double RowHeight(XRTableRow row, double[] widths)
        {
            double height = 0;
            for (int i = 0; i < row.Cells.Count; i++)
            {
                XRTableCell cell = row.Cells[i];
                double cellHeight = WrapLines(cell, widths[i] - 2 * CellPadding).Count * LineHeight(cell);
                height = Math.Max(height, cellHeight);
            }

            return height + 2 * CellPadding;
        }

        private void DrawBorders(BorderSide borders, XRect rect)
        {
            var pen = new XPen(XColors.Black, 0.5);
            if ((borders & BorderSide.Left) != 0) _graphics.DrawLine(pen, rect.Left, rect.Top, rect.Left, rect.Bottom);
            if ((borders & BorderSide.Top) != 0) _graphics.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Top);
            if ((borders & BorderSide.Right) != 0) _graphics.DrawLine(pen, rect.Right, rect.Top, rect.Right, rect.Bottom);
            if ((borders & BorderSide.Bottom) != 0) _graphics.DrawLine(pen, rect.Left, rect.Bottom, rect.Right, rect.Bottom);
        }

        /// <summary>
        /// Goes on a new page when the height does not fit below the cursor (unless the page is still empty, or
        /// a page header or footer is being placed).
        /// </summary>
        private void MakeRoom(double height)
        {
            if (!_fixedBand && _y + height > _bottom && _y > _content.Top + HeaderHeight())
            {
                NewPage();
            }
        }

        private double HeaderHeight()
        {
            Band header = _report.Bands.OfType<PageHeaderBand>().FirstOrDefault();
            return header == null ? 0 : MeasureFixedBand(header);
        }

        private List<string> WrapLines(XRLabel label, double width)
        {
            XFont font = ToXFont(label);
            var lines = new List<string>();

            foreach (string paragraph in (label.Text ?? string.Empty).Replace("\r\n", "\n").Split('\n'))
            {
                string line = string.Empty;
                foreach (string word in paragraph.Split(' '))
                {
                    string candidate = line.Length == 0 ? word : line + " " + word;
                    if (line.Length > 0 && _graphics.MeasureString(candidate, font).Width > width)
                    {
                        lines.Add(line);
                        line = word;
                    }
                    else
                    {
                        line = candidate;
                    }
                }

                lines.Add(line);
            }

            return lines;
        }

        private static double LineHeight(XRLabel label)
        {
            XFont font = ToXFont(label);
            return font.GetHeight();
        }

        private static XFont ToXFont(XRLabel label)
        {
            if (label.Font == null)
            {
                return new XFont("Arial", 10, XFontStyleEx.Regular);
            }

            XFontStyleEx style = (label.Font.Bold ? XFontStyleEx.Bold : XFontStyleEx.Regular)
                | (label.Font.Italic ? XFontStyleEx.Italic : XFontStyleEx.Regular);
            return new XFont(label.Font.Name, label.Font.SizeInPoints, style);
        }

        private static XStringFormat ToFormat(TextAlignment alignment)
        {
            switch (alignment)
            {
                case TextAlignment.TopCenter:
                    return XStringFormats.TopCenter;
                case TextAlignment.TopRight:
                    return new XStringFormat { Alignment = XStringAlignment.Far, LineAlignment = XLineAlignment.Near };
                default:
                    return XStringFormats.TopLeft;
            }
        }

        private static void EnsureFontResolver()
        {
            lock (FontResolverLock)
            {
                if (GlobalFontSettings.FallbackFontResolver == null)
                {
                    GlobalFontSettings.FallbackFontResolver = new ReportFontResolver();
                }
            }
        }
    }
}
