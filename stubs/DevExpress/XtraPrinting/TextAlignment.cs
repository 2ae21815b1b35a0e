// Stand-in for DevExpress XtraPrinting (not the real library): where text stands in a report control.
namespace DevExpress.XtraPrinting
{
    public enum TextAlignment
    {
        TopLeft,
        TopCenter,
        TopRight,
    }
}
