using Autodesk.Revit.DB;

namespace Telmelia.BIM.Revit.FamilyGeneration.Scopes
{
    /// <summary>Tells which family instances were placed, or switched to another family symbol, since the reference.</summary>
    public sealed class FamilySymbolChangeScope : DocumentChangeScope<FamilyInstance>
    {
        public FamilySymbolChangeScope(Document document) : base(document)
        {
        }
    }
}
