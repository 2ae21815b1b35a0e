using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using Telmelia.BIM.ELLELIA.WPF.Reporting.Model;

namespace Telmelia.BIM.ELLELIA.WPF.Reporting.Report;

/// <summary>
/// Übersichtsbericht einer Position: lays out the <see cref="OverviewModel"/> given as data source (the first
/// model of an enumerable, or the model itself): the position's data and colours, the preview, the list of
/// components with areas and U-values, the elevation image and one entry per cross-section.
/// </summary>
public sealed class OverviewReport : XtraReport
{
    /// <summary>
    /// These fonts are static, so every report instance and every print run shares them.
    /// </summary>
    private static readonly Font TitleFont = new("Arial", 16, FontStyle.Bold);
    private static readonly Font HeadingFont = new("Arial", 12, FontStyle.Bold);
    private static readonly Font TextFont = new("Arial", 9, FontStyle.Regular);
    private static readonly Font BoldTextFont = new("Arial", 9, FontStyle.Bold);

    public OverviewReport()
    {
        // A4 is set once here. The bands are built later, in OnBeforePrint.
        PaperKind = System.Drawing.Printing.PaperKind.A4;
        BeforePrint += OnBeforePrint;
    }

    /// <summary>
    /// This runs before each document is created. Bands are cleared first so that a repeated run
    /// replaces the previous set of bands instead of adding a second one.
    /// </summary>
    private void OnBeforePrint(object sender, CancelEventArgs e)
    {
        Bands.Clear();

        // Only the first OverviewModel in a collection is printed, and other element types are
        // skipped. A collection without any model gives null.
        OverviewModel model = DataSource switch
        {
            OverviewModel overviewModel => overviewModel,
            System.Collections.IEnumerable models => models.OfType<OverviewModel>().FirstOrDefault(),
            _ => null
        };

        if (model == null)
        {
            // Nothing to print: an empty page.
            e.Cancel = true;
            return;
        }

        Bands.Add(CreatePageHeader(model));
        Bands.Add(CreateReportHeader(model));
        Bands.Add(CreateDetail(model));
        Bands.Add(CreatePageFooter(model));
    }

    private static PageHeaderBand CreatePageHeader(OverviewModel model)
    {
        var band = new PageHeaderBand();
        // A null manufacturer gives an empty label rather than leaving the header band out.
        band.Controls.Add(new XRLabel { Text = model.BrandingManufacturer ?? string.Empty, Font = BoldTextFont, TextAlignment = TextAlignment.TopRight });
        return band;
    }

    private static PageFooterBand CreatePageFooter(OverviewModel model)
    {
        var band = new PageFooterBand();
        band.Controls.Add(new XRLabel { Text = model.BrandingHomepageUrl ?? string.Empty, Font = TextFont, TextAlignment = TextAlignment.TopCenter });
        return band;
    }

    private static ReportHeaderBand CreateReportHeader(OverviewModel model)
    {
        var band = new ReportHeaderBand();
        band.Controls.Add(new XRLabel { Text = model.PositionsPresentationText, Font = TitleFont });

        var table = new XRTable { Borders = BorderSide.All };
        AddRow(table, model.PositionNameText, model.PositionName);
        // This is the date of printing in the current culture's short format, not a value taken
        // from the model.
        AddRow(table, model.DateText, DateTime.Now.ToShortDateString());
        AddRow(table, model.SerieText, model.Serie);
        AddRow(table, model.SuiteText, model.Suite);
        AddRow(table, model.FrameText, model.Frame);
        AddRow(table, model.PerspectiveText, model.InteriorPerspective ? model.InteriorPerspectiveText : model.ExteriorPerspectiveText);

        // One colour for everything, one per side, or base and insertion colour per side.
        if (model.ShowCompleteColor)
        {
            AddRow(table, model.ColorText, model.ProfileColorOutside);
        }
        else if (model.ShowSeparatedColor)
        {
            // Only reached when ShowCompleteColor is false. If none of the three flags is set, no
            // colour row appears.
            AddRow(table, $"{model.BaseColorText} ({model.ExteriorPerspectiveText})", model.ProfileColorOutside);
            AddRow(table, $"{model.InsertionColorText} ({model.ExteriorPerspectiveText})", model.InsertionColorOutside);
            AddRow(table, $"{model.BaseColorText} ({model.InteriorPerspectiveText})", model.ProfileColorInside);
            AddRow(table, $"{model.InsertionColorText} ({model.InteriorPerspectiveText})", model.InsertionColorInside);
        }
        else if (model.ShowPerspectiveColor)
        {
            AddRow(table, $"{model.ColorText} ({model.ExteriorPerspectiveText})", model.ProfileColorOutside);
            AddRow(table, $"{model.ColorText} ({model.InteriorPerspectiveText})", model.ProfileColorInside);
        }

        if (model.ShowDescription)
        {
            AddRow(table, model.DescriptionText, model.Description);
        }

        if (model.ShowComment)
        {
            AddRow(table, model.CommentText, model.Comment);
        }

        band.Controls.Add(table);

        if (model.PreviewImage != null)
        {
            // The preview only gets a fixed height of 350. Its width is left at the control's
            // default.
            band.Controls.Add(new XRPictureBox { Image = model.PreviewImage, HeightF = 350 });
        }

        return band;
    }

    private static DetailBand CreateDetail(OverviewModel model)
    {
        var band = new DetailBand();
        band.Controls.Add(CreateElementTable(model));

        // Both the flag and an image are needed. Each following section starts with a page break,
        // so it begins on its own page.
        if (model.ExportPositionImage && model.ElevationImage != null)
        {
            band.Controls.Add(new XRPageBreak());
            band.Controls.Add(new XRLabel { Text = model.PositionsPresentationText, Font = HeadingFont });
            band.Controls.Add(new XRPictureBox { Image = model.ElevationImage });
        }

        if (model.ExportCuts)
        {
            // CrossSectionDatas must not be null when ExportCuts is set. An empty list adds no
            // pages.
            foreach (CrossSectionData crossSectionData in model.CrossSectionDatas)
            {
                band.Controls.Add(new XRPageBreak());
                band.Controls.Add(new XRLabel { Text = $"{model.CrossSectionText} {crossSectionData.DrawingNumber}", Font = HeadingFont });

                var table = new XRTable { Borders = BorderSide.All };
                AddRow(table, crossSectionData.DrawingNumberText, crossSectionData.DrawingNumber);
                AddRow(table, crossSectionData.ProfileText, crossSectionData.Profile);
                AddRow(table, crossSectionData.DescriptionText, crossSectionData.Description);
                AddRow(table, crossSectionData.ViewWidthText, crossSectionData.ViewWidth);
                band.Controls.Add(table);

                band.Controls.Add(new XRPictureBox { Image = crossSectionData.Bitmap, HeightF = 700 });
            }
        }

        return band;
    }

    /// <summary>
    /// HeatTransferCalculation chooses between three columns and one, and every row follows that
    /// choice. Group rows carry the values, entry rows leave them empty, and the closing two rows
    /// both show UwValue.
    /// </summary>
    private static XRTable CreateElementTable(OverviewModel model)
    {
        var table = new XRTable { Borders = BorderSide.All };
        bool withValues = model.HeatTransferCalculation;

        AddRow(table, BoldTextFont, withValues
            ? new[] { model.ElementTypeText, model.AreaLengthText, model.PsiUValueText }
            : new[] { model.ElementTypeText });

        foreach (ElementEntryGroup group in model.ElementEntryGroups)
        {
            AddRow(table, BoldTextFont, withValues
                ? new[] { group.Caption, group.AreaLengthValue, group.PsiUValue }
                : new[] { group.Caption });

            foreach (ElementEntry entry in group.Entries)
            {
                AddRow(table, TextFont, withValues
                    ? new[] { entry.Caption, string.Empty, string.Empty }
                    : new[] { entry.Caption });
            }
        }

        if (withValues)
        {
            AddRow(table, BoldTextFont, new[] { model.TotalText, model.TotalArea, model.UwValue });
            AddRow(table, TextFont, new[] { model.AroundUValueText, string.Empty, model.UwValue });
        }

        return table;
    }

    /// <summary>
    /// This is a two-column key/value row with widths 40 and 60, which adds up to 100. A null
    /// caption or value prints as empty.
    /// </summary>
    private static void AddRow(XRTable table, string caption, string value)
    {
        var row = new XRTableRow();
        row.Cells.Add(new XRTableCell { Text = caption ?? string.Empty, Font = BoldTextFont, WidthF = 40 });
        row.Cells.Add(new XRTableCell { Text = value ?? string.Empty, Font = TextFont, WidthF = 60 });
        table.Rows.Add(row);
    }

    /// <summary>
    /// The first cell is 60 wide and every other cell 20. Three columns give 60 + 20 + 20 = 100,
    /// the same total as the key/value rows. A single column is 60 wide.
    /// </summary>
    private static void AddRow(XRTable table, Font font, IReadOnlyList<string> texts)
    {
        var row = new XRTableRow();
        for (int i = 0; i < texts.Count; i++)
        {
            row.Cells.Add(new XRTableCell { Text = texts[i] ?? string.Empty, Font = font, WidthF = i == 0 ? 60 : 20 });
        }

        table.Rows.Add(row);
    }
}
