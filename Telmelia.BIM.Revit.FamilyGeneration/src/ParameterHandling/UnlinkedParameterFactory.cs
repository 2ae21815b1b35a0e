using System;
using System.Collections.Generic;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.ElevationModels.Origin;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.Utilities;

namespace Telmelia.BIM.Revit.FamilyGeneration.ParameterHandling
{
    /// <summary>
    /// The parameter values an elevation gives its family type: what the import dialog shows and what the generator
    /// writes. Every parameter the elevation can fill is returned, without value where the elevation has none.
    /// </summary>
    public static class UnlinkedParameterFactory
    {
        public static IEnumerable<UnlinkedParameter> CreateElevationParameter(EnvironmentSettings settings, ElevationModel elevation)
        {
            if (settings is null)
                throw new ArgumentNullException(nameof(settings));
            if (elevation is null)
                throw new ArgumentNullException(nameof(elevation));

            yield return Create(UnlinkedParameterDefinitionType.ElevationIdentifier,
                elevation.ElementOrigin is LogiKalElementOrigin origin ? origin.Guid.ToString("B") : null);
            yield return Create(UnlinkedParameterDefinitionType.ElevationNameIdentifier, Text(elevation.Name));
            yield return Create(UnlinkedParameterDefinitionType.ElevationDescriptionIdentifier, Text(elevation.BriefDescription));
            yield return Create(UnlinkedParameterDefinitionType.ElevationNoteIdentifier, Text(elevation.Comment));
            yield return Create(UnlinkedParameterDefinitionType.SupplierIdentifier, Text(elevation.Supplier));
            yield return Create(UnlinkedParameterDefinitionType.SystemIdentifier, Text(elevation.System));
            yield return Create(UnlinkedParameterDefinitionType.Quantity, elevation.ElevationInstances.Count > 0 ? (object)elevation.ElevationInstances.Count : null);

            // Sizes come in millimetres and are kept in feet, as Revit stores lengths.
            yield return Create(UnlinkedParameterDefinitionType.DesignWidthIdentifier, Length(elevation.Width));
            yield return Create(UnlinkedParameterDefinitionType.DesignHeightIdentifier, Length(elevation.Height));
            yield return Create(UnlinkedParameterDefinitionType.ConstructionWidthIdentifier, Length(elevation.FrameSize?.OuterSize.Width));
            yield return Create(UnlinkedParameterDefinitionType.ConstructionHeightIdentifier, Length(elevation.FrameSize?.OuterSize.Height));

            yield return Create(UnlinkedParameterDefinitionType.UValueIdentifier, elevation.UValue);
            yield return Create(UnlinkedParameterDefinitionType.WeightIdentifier, elevation.Weight);

            // Prices are part of the family only when the settings ask for them.
            if (settings.ImportPriceParameter)
            {
                yield return Create(UnlinkedParameterDefinitionType.CalculationPriceIdentifier, elevation.CalculationPrice);
                yield return Create(UnlinkedParameterDefinitionType.OfferPriceIdentifier, elevation.OfferPrice);
                yield return Create(UnlinkedParameterDefinitionType.CurrencyIdentifier, Text(elevation.Currency));
            }
        }

        private static UnlinkedParameter Create(UnlinkedParameterDefinitionType type, object value) =>
            new UnlinkedParameter(UnlinkedParameterDefinitionFactory.Create(type), value);

        private static object Text(string value) => string.IsNullOrEmpty(value) ? null : value;

        /// <summary>A size of zero or less counts as unknown.</summary>
        private static object Length(double? millimeters) =>
            millimeters.HasValue && millimeters.Value > 0 ? (object)UnitConverter.MillimeterToFeet(millimeters.Value) : null;
    }
}
