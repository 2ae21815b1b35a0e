/*
 * Checks the size of a sash surface against the restriction sets that apply to it and yields one
 * RestrictionViolationElement when any limit is broken. The size is the bounding box of the
 * outline, shrunk to the inner boundary-layer axes. Restriction sets come from the first edge's
 * section side, or from the suite when that side has none. Each set that matches the sash type
 * collects a localized message for every limit broken. Fixed sashes, and sashes that break no
 * limit, yield nothing.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Surfaces;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.ElevationModel.SectionGeometries;
using Telmelia.BIM.ELLELIA.ElevationModel.Status;
using Telmelia.Framework.Translation;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElementFactories
{
    public sealed class SashSizeViolationElementFactory : FenestrationElementFactory<Surface>
    {
        public SashSizeViolationElementFactory(Construction construction, FieldAbsolutes fieldAbsolutes, ElevationDepthMap depthMap, StatusRelations statusRelations, ISectionGeometryProvider sectionGeometryProvider)
            : base(construction, fieldAbsolutes, depthMap, statusRelations, sectionGeometryProvider)
        {
        }

        public override IEnumerable<FenestrationElement> CreateElements(Surface? elementData)
        {
            if (elementData == null)
            {
                throw new ArgumentNullException(nameof(elementData));
            }

            SashType sashType = elementData.GetSashType();

            if (sashType.IsFixedGlazing())
            {
                yield break;
            }

            if (sashType == SashType.FixedUnglazed)
            {
                yield break;
            }

            // The shrink uses the same inner-layer axis as the sash profiles, so the size is
            // measured from axis to axis.
            var vectors = SurfaceItemContainerFactory
                .CreateFromInsertion(FieldAbsolutes, elementData)
                .CloneShrinked(
                    (SurfaceItem<EdgeSectionRelation> surfaceItem) =>
                    {
                        SectionGeometryAxisGenerator axisGenerator = new SectionGeometryAxisGenerator(surfaceItem.Parameter.RelatedSectionSide);
                        return axisGenerator.AxisVertical(ProfileUsageType.BoundaryLayerInside);
                    })
                .GetContour();

            // Component-wise Min and Max give the bounding box. Example: corners (100, 50) and
            // (900, 1250) give a width of 800 and a height of 1200 mm.
            var vectorMinimum = vectors.Aggregate(Vector2.Min);
            var vectorMaximum = vectors.Aggregate(Vector2.Max);

            var sizeInMillimeter = vectorMaximum - vectorMinimum;
            var width = sizeInMillimeter.X;
            var height = sizeInMillimeter.Y;

            var suite = Construction.ElevationGridPayload.SystemContainer.Suite.Item;
            var elementIdentifier = this.StatusRelations.ElementIds[elementData.UniqueIdentifier];
            var origin = new FenestrationElementOrigin([elementData], elementIdentifier);

            var restrictionsViolation = new Dictionary<RestrictionSet, IReadOnlyList<string>>(new DatabaseItemEqualityComparer());
            // Only the first edge's section side decides which restriction sets apply.
            var edge = elementData.Edges[0];
            var sectionSide = edge.GetSection().InstanceSide(edge.GetSurfaceSideNumber(elementData));
            IReadOnlyList<RestrictionSet> restrictionSets = (sectionSide.RestrictionSet.Count == 0) ? suite.Restrictions : sectionSide.RestrictionSet;

            foreach (RestrictionSet restrictionSet in restrictionSets)
            {
                // A set applies only when its SubType equals the sash type and its SashType equals
                // that type's database mapping.
                if (sashType != restrictionSet.SubType || sashType.AsDataBaseType() != restrictionSet.SashType)
                {
                    continue;
                }

                var criticalpoints = new List<string>();

                // Each limit is tested on its own, so one set can report several messages. With
                // width 800 and MaximumWidth 700, only this message is added. Values are formatted
                // in the current UI culture and fill #1 and #2.
                if (width > restrictionSet.MaximumWidth)
                {
                    criticalpoints.Add(GlobalTranslation.Instance.Tx("Die aktuelle Flügelbreite von #1mm überschreitet die maximale Flügelbreite von #2mm.", origin: 900, id: 736, width.ToString(CultureInfo.CurrentUICulture), restrictionSet.MaximumWidth.ToString(CultureInfo.CurrentUICulture)));
                }

                if (width < restrictionSet.MinimumWidth)
                {
                    criticalpoints.Add(GlobalTranslation.Instance.Tx("Die aktuelle Flügelbreite von #1mm unterschreitet die minimale Flügelbreite von #2mm.", origin: 900, id: 737, width.ToString(CultureInfo.CurrentUICulture), restrictionSet.MinimumWidth.ToString(CultureInfo.CurrentUICulture)));
                }

                if (height > restrictionSet.MaximumHeight)
                {
                    criticalpoints.Add(GlobalTranslation.Instance.Tx("Die aktuelle Flügelhöhe von #1mm überschreitet die maximale Flügelhöhe von #2mm.", origin: 900, id: 738, height.ToString(CultureInfo.CurrentUICulture), restrictionSet.MaximumHeight.ToString(CultureInfo.CurrentUICulture)));
                }

                if (height < restrictionSet.MinimumHeight)
                {
                    criticalpoints.Add(GlobalTranslation.Instance.Tx("Die aktuelle Flügelhöhe von #1mm unterschreitet die minimale Flügelhöhe von #2mm.", origin: 900, id: 739, height.ToString(CultureInfo.CurrentUICulture), restrictionSet.MinimumHeight.ToString(CultureInfo.CurrentUICulture)));
                }

                if (criticalpoints.Count > 0)
                {
                    // Keys are compared with DatabaseItemEqualityComparer, so two sets that it
                    // treats as equal would make Add throw.
                    restrictionsViolation.Add(restrictionSet, criticalpoints);
                }
            }

            if (restrictionsViolation.Count > 0)
            {
                // The element pairs the shrunk outline with every violated set and its messages.
                yield return new RestrictionViolationElement(origin, vectors, restrictionsViolation);
            }
        }
    }
}
