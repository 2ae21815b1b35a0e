// Stand-in for DevExpress XtraReports (not the real library): the bands of a report. Page header and footer bands
// stand on every page; the report header and the detail bands flow down the pages in this order, each control
// below the one before.
using System.Collections.Generic;

namespace DevExpress.XtraReports.UI
{
    public abstract class Band
    {
        public XRControlCollection Controls { get; } = new XRControlCollection();
    }

    public class ReportHeaderBand : Band
    {
    }

    public class PageHeaderBand : Band
    {
    }

    public class DetailBand : Band
    {
    }

    public class PageFooterBand : Band
    {
    }

    public class BandCollection : List<Band>
    {
    }

    public class XRControlCollection : List<XRControl>
    {
    }
}
