/*
 * Converts a WallInformation to and from a Wallsection element holding thicknesses, a rebate
 * distance, two connection values and eight edge distances, with three reference flags stored as
 * attribute texts. Export returns the Wallsection element itself, whereas Import expects its
 * parent and returns WallInformation.Empty when no Wallsection child exists. The interior top and
 * bottom values are written twice. Import reads them only from the Distance elements and takes
 * nothing but the attribute from the connection elements.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel.ExternalData;
using Telmelia.BIM.Shared.Xml;

namespace Telmelia.BIM.ELLELIA.Exchange.ConstructionXml;

/// <summary>
///     Stateless object factory class for wall information.
/// </summary>
public static class WallInformationXmlHandler
{
    /// <summary>
    ///     Export
    /// </summary>
    /// <param name="wallInformation"></param>
    /// <returns></returns>
    public static XElement Export(WallInformation wallInformation)
    {
        if (wallInformation == null) throw new ArgumentNullException(nameof(wallInformation));

        var element = new XElement(Keys.WallSection);
        // The Identifier attribute is written from Guid.Empty in braced form, and Import never
        // reads it.
        element.Add(new XAttribute(Keys.Identifier, Guid.Empty.ToString("B")));
        // The split flag becomes a part count: true writes 2 and false writes 1.
        element.Add(new XElement(Keys.WallParts, wallInformation.WallSplit ? 2 : 1));

        element.Add(new XElement(Keys.OverallStrengthWall, wallInformation.OverallStrength));
        element.Add(new XElement(Keys.StrengthInnerShell, wallInformation.InteriorStrength));
        element.Add(new XElement(Keys.StrengthOuterShell, wallInformation.ExteriorStrength));

        // The reference flags travel as attribute words. Here true writes Outside and false writes
        // Inside, and Import compares only against Outside.
        var rebateSide = wallInformation.UseExteriorReference ? Keys.Outside : Keys.Inside;
        var rebateDistanceElement = new XElement(Keys.RebateDistance, wallInformation.RebateDistance);
        rebateDistanceElement.SetAttributeValue(Keys.Side, rebateSide);
        element.Add(rebateDistanceElement);

        var connectionBottomHeightToFfl = wallInformation.UseFloorReference ? Keys.Floor : Keys.Wall;
        // This element's value duplicates DistanceInsideBottom. On import only its Connection
        // attribute matters: Floor means true, and Wall or any other text means false.
        var connectionBottomHeightToFflElement =
            new XElement(Keys.ConnectionBottomHeightToFfl, wallInformation.InteriorBottom);
        connectionBottomHeightToFflElement.SetAttributeValue(Keys.Connection, connectionBottomHeightToFfl);
        element.Add(connectionBottomHeightToFflElement);

        var connectionTop = wallInformation.UseCeilingReference ? Keys.Ceiling : Keys.Wall;
        // This follows the bottom connection: the value repeats DistanceInsideTop, and only
        // Ceiling in the attribute imports as true.
        var connectionTopElement = new XElement(Keys.ConnectionTop, wallInformation.InteriorTop);
        connectionTopElement.SetAttributeValue(Keys.Connection, connectionTop);
        element.Add(connectionTopElement);

        element.Add(new XElement(Keys.ElementEdgesInsideLeft, wallInformation.InteriorLeft));
        element.Add(new XElement(Keys.ElementEdgesInsideRight, wallInformation.InteriorRight));
        element.Add(new XElement(Keys.ElementEdgesOutsideLeft, wallInformation.ExteriorLeft));
        element.Add(new XElement(Keys.ElementEdgesOutsideRight, wallInformation.ExteriorRight));
        element.Add(new XElement(Keys.ElementEdgesInsideTop, wallInformation.InteriorTop));
        element.Add(new XElement(Keys.ElementEdgesInsideBottom, wallInformation.InteriorBottom));
        element.Add(new XElement(Keys.ElementEdgesOutsideTop, wallInformation.ExteriorTop));
        element.Add(new XElement(Keys.ElementEdgesOutsideBottom, wallInformation.ExteriorBottom));

        return element;
    }


    /// <summary>
    ///     Import
    /// </summary>
    /// <param name="element"></param>
    /// <returns></returns>
    public static WallInformation Import(XElement element)
    {
        if (element == null) throw new ArgumentNullException(nameof(element));
        // Element names compare case-sensitively, so a child spelled WallSection instead of
        // Wallsection is not found and the empty object is returned.
        var wallSection = element.Element(Keys.WallSection);

        if (wallSection == null)
            // if no <Wallsection> node is available, return empty wall object
            return WallInformation.Empty;

        // Each required child is fetched by name with GetElementOrThrow, so the order of children
        // in the file does not matter.
        var wallPartsElement = wallSection.GetElementOrThrow(Keys.WallParts);
        var innerShellStrengthElement = wallSection.GetElementOrThrow(Keys.StrengthInnerShell);
        var insideLeftElement = wallSection.GetElementOrThrow(Keys.ElementEdgesInsideLeft);
        var insideRightElement = wallSection.GetElementOrThrow(Keys.ElementEdgesInsideRight);
        var insideTopElement = wallSection.GetElementOrThrow(Keys.ElementEdgesInsideTop);
        var insideBottomElement = wallSection.GetElementOrThrow(Keys.ElementEdgesInsideBottom);
        var outerShellStrengthElement = wallSection.GetElementOrThrow(Keys.StrengthOuterShell);
        var outsideLeftElement = wallSection.GetElementOrThrow(Keys.ElementEdgesOutsideLeft);
        var outsideRightElement = wallSection.GetElementOrThrow(Keys.ElementEdgesOutsideRight);
        var outsideTopElement = wallSection.GetElementOrThrow(Keys.ElementEdgesOutsideTop);
        var outsideBottomElement = wallSection.GetElementOrThrow(Keys.ElementEdgesOutsideBottom);
        var overallStrengthElement = wallSection.GetElementOrThrow(Keys.OverallStrengthWall);
        var rebateDistanceElement = wallSection.GetElementOrThrow(Keys.RebateDistance);
        // Plain string equality is ordinal and case-sensitive, so outside, or Outside with a stray
        // space, imports as false, which selects the inside reference.
        var useExteriorReference = rebateDistanceElement.GetAttributeOrThrow(Keys.Side).Value == Keys.Outside;
        var connectionBottomHeightToFfl = wallSection.GetElementOrThrow(Keys.ConnectionBottomHeightToFfl);
        var useFloorReference = connectionBottomHeightToFfl.GetAttributeOrThrow(Keys.Connection).Value ==
                                Keys.Floor;
        var connectionTop = wallSection.GetElementOrThrow(Keys.ConnectionTop);
        var useCeilingReference = connectionTop.GetAttributeOrThrow(Keys.Connection).Value == Keys.Ceiling;

        // Arguments are positional and ordered top, bottom, left, right for each side, unlike
        // Export's left, right, top, bottom order; swapping two lines here still compiles but
        // mixes up values. A part count above 1 means split, so 3 imports as true and 0 or 1 as
        // false. Unlike the other numbers, the part count is parsed without InvariantCulture.
        return new WallInformation(
            int.Parse(overallStrengthElement.Value, CultureInfo.InvariantCulture),
            int.Parse(wallPartsElement.Value) > 1, useExteriorReference,
            useFloorReference, useCeilingReference,
            int.Parse(rebateDistanceElement.Value, CultureInfo.InvariantCulture),
            int.Parse(innerShellStrengthElement.Value, CultureInfo.InvariantCulture),
            int.Parse(insideTopElement.Value, CultureInfo.InvariantCulture),
            int.Parse(insideBottomElement.Value, CultureInfo.InvariantCulture),
            int.Parse(insideLeftElement.Value, CultureInfo.InvariantCulture),
            int.Parse(insideRightElement.Value, CultureInfo.InvariantCulture),
            int.Parse(outerShellStrengthElement.Value, CultureInfo.InvariantCulture),
            int.Parse(outsideTopElement.Value, CultureInfo.InvariantCulture),
            int.Parse(outsideBottomElement.Value, CultureInfo.InvariantCulture),
            int.Parse(outsideLeftElement.Value, CultureInfo.InvariantCulture),
            int.Parse(outsideRightElement.Value, CultureInfo.InvariantCulture));
    }

    /// <summary>
    ///     Keys
    /// </summary>
    private static class Keys
    {
        public const string WallSection = "Wallsection";
        public const string Identifier = "Identifier";
        public const string WallParts = "WallParts";
        /// <summary>
        /// The XML names differ from the constant names here: OverallStrengthWall is stored as
        /// TotalThickness, and the edge keys are stored as Distance names. Search files by the
        /// string values, not the identifiers.
        /// </summary>
        public const string OverallStrengthWall = "TotalThickness";
        public const string StrengthInnerShell = "ThicknessInnerWall";
        public const string StrengthOuterShell = "ThicknessOuterWall";
        public const string RebateDistance = "RebateDistance";
        public const string Side = "Side";
        public const string ConnectionBottomHeightToFfl = "ConnectionBottomHeightToFFL";
        public const string Connection = "Connection";
        public const string ConnectionTop = "ConnectionTop";
        public const string ElementEdgesInsideLeft = "DistanceInsideLeft";
        public const string ElementEdgesOutsideLeft = "DistanceOutsideLeft";
        public const string ElementEdgesInsideRight = "DistanceInsideRight";
        public const string ElementEdgesOutsideRight = "DistanceOutsideRight";
        public const string ElementEdgesInsideTop = "DistanceInsideTop";
        public const string ElementEdgesOutsideTop = "DistanceOutsideTop";
        public const string ElementEdgesInsideBottom = "DistanceInsideBottom";
        public const string ElementEdgesOutsideBottom = "DistanceOutsideBottom";
        public const string Inside = "Inside";
        public const string Outside = "Outside";
        public const string Wall = "Wall";
        public const string Floor = "Floor";
        public const string Ceiling = "Ceiling";
    }
}
