/*
 * Names three modes for the section overview: details, horizontal and vertical.
 */
namespace Telmelia.BIM.ELLELIA.SectionViewer.ViewModels
{
    public enum SectionOverviewMode
    {
        DetailsView,
        HorizontalView,
        VerticalView
    }
}
