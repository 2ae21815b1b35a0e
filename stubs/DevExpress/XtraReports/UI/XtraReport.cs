// Stand-in for DevExpress XtraReports (not the real library): a report holding its data source, paper and bands.
// ExportToPdf raises BeforePrint (where a report fills its bands from the data source) and writes the bands'
// labels, tables and pictures as a real PDF through the served PDFsharp.
using System;
using System.ComponentModel;
using System.Drawing.Printing;
using System.IO;

namespace DevExpress.XtraReports.UI
{
    public class XtraReport : Component
    {
        public object DataSource { get; set; }

        public PaperKind PaperKind { get; set; } = PaperKind.Letter;

        public BandCollection Bands { get; } = new BandCollection();

        public event CancelEventHandler BeforePrint;

        /// <summary>
        /// Writes the report to the file (replacing it). A BeforePrint handler that cancels leaves the report's
        /// pages empty.
        /// </summary>
        public void ExportToPdf(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            using FileStream stream = File.Create(path);
            ExportToPdf(stream);
        }

        public void ExportToPdf(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            var arguments = new CancelEventArgs();
            BeforePrint?.Invoke(this, arguments);

            new PdfReportWriter(this, printBands: !arguments.Cancel).Write(stream);
        }
    }
}
