using System;
using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.FamilyGeneration.ParameterHandling;
using Telmelia.BIM.Revit.FamilyGeneration.Transactions;

namespace Telmelia.BIM.Revit.FamilyGeneration
{
    public static class CalloutFactory
    {
        /// <summary>Space left around the element inside the callout, in feet (300 mm).</summary>
        private const double Margin = 300 / 304.8;

        /// <summary>Width assumed for an element that tells none, in feet (1 m).</summary>
        private const double DefaultWidth = 1000 / 304.8;

        /// <summary>
        /// Places a callout in <paramref name="viewPlan"/> around <paramref name="source"/> that refers to
        /// <paramref name="draftingView"/>. The callout is a square around the element's position, as wide as the
        /// element plus a margin on each side.
        /// </summary>
        public static void CreateCallout(Element source, ViewPlan viewPlan, ViewDrafting draftingView)
        {
            if (source is null)
                throw new ArgumentNullException(nameof(source));
            if (viewPlan is null)
                throw new ArgumentNullException(nameof(viewPlan));
            if (draftingView is null)
                throw new ArgumentNullException(nameof(draftingView));

            XYZ center;
            var width = DefaultWidth;
            switch (source.Location)
            {
                case LocationPoint locationPoint:
                    center = locationPoint.Point;
                    if (new ElementParameterController(source).TryGetParameter(UnlinkedParameterDefinitionType.DesignWidthIdentifier, out var designWidth) &&
                        designWidth.HasValue && designWidth.Double > 0)
                        width = designWidth.Double;
                    break;
                case LocationCurve locationCurve:
                    center = (locationCurve.Curve.GetEndPoint(0) + locationCurve.Curve.GetEndPoint(1)) / 2;
                    width = locationCurve.Curve.Length;
                    break;
                default:
                    throw new ArgumentException($"The element {source.Id} has no position in the plan.", nameof(source));
            }

            var halfExtent = width / 2 + Margin;
            var corner1 = new XYZ(center.X - halfExtent, center.Y - halfExtent, center.Z);
            var corner2 = new XYZ(center.X + halfExtent, center.Y + halfExtent, center.Z);

            using (var transaction = TransactionFactory.CreateGeneralTransaction(source.Document, GenerationTranslation.Tx("Detailausschnitt erstellen")))
            {
                ViewSection.CreateReferenceCallout(source.Document, viewPlan.Id, draftingView.Id, corner1, corner2);
                transaction.Commit();
            }
        }
    }
}
