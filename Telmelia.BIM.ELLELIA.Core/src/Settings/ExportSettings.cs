/*
 * Options for DXF and PDF export, with their defaults set in the property initializers. ApplyFrom
 * overwrites every property. Because Clone creates a new instance before calling ApplyFrom, these
 * defaults never survive in a clone; the source's values always win.
 */
using System;

namespace Telmelia.BIM.ELLELIA.Core.Settings
{
    public sealed class ExportSettings : ISettings<ExportSettings>
    {
        public ExportSettings()
        {
        }

        public int DxfExport { get; set; } = 0x0003;

        public bool DxfGlass { get; set; } = true;

        public int DxfView { get; set; }

        public bool PdfCutting { get; set; } = true;

        public bool PdfImage { get; set; } = true;

        public int PdfView { get; set; }

        public int PdfFormat { get; set; } = 0b01001;

        public void ApplyFrom(ExportSettings fromSettings)
        {
            _ = fromSettings ?? throw new ArgumentNullException(nameof(fromSettings));

            DxfExport = fromSettings.DxfExport;
            DxfGlass = fromSettings.DxfGlass;
            DxfView = fromSettings.DxfView;
            PdfCutting = fromSettings.PdfCutting;
            PdfImage = fromSettings.PdfImage;
            PdfView = fromSettings.PdfView;
            PdfFormat = fromSettings.PdfFormat;
        }
    }
}
