/*
 * A BaseArticle with no fields of its own. All five values go straight to the base.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels;

public sealed class HardwareArticle : BaseArticle
{
    public HardwareArticle(string supplierKey, string supplier, string articleKey, string articleDescription, int quantity) : base(supplierKey, supplier, articleKey, articleDescription, quantity) { }
}
