// Stand-in for the Autodesk Revit API (not the real library): detail curves drawn into a view and the graphic
// overrides a view gives its elements. A view keeps what was drawn into it (its detail curves, with their colour
// overrides) for a host to read back; nothing is rendered.
namespace Autodesk.Revit.DB
{
    /// <summary>A line or an arc drawn into one view (Revit's detail lines and detail arcs).</summary>
    public class DetailCurve : Element
    {
        internal DetailCurve(View view, Curve geometryCurve) : base(view.Document)
        {
            OwnerViewId = view.Id;
            GeometryCurve = geometryCurve;
            Category = Category.GetCategory(view.Document, BuiltInCategory.OST_Lines);
        }

        public Curve GeometryCurve { get; }
    }

    /// <summary>How a view draws an element differently from its category's settings.</summary>
    public class OverrideGraphicSettings
    {
        public Color ProjectionLineColor { get; private set; } = Color.Invalid;

        public OverrideGraphicSettings SetProjectionLineColor(Color color)
        {
            ProjectionLineColor = color ?? throw new System.ArgumentNullException(nameof(color));
            return this;
        }
    }
}
