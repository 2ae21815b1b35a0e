/*
 * Converts a SillInformation to and from a Sill element that holds eleven child elements, one per
 * value. Export returns the Sill element itself, while Import takes its parent and looks for a
 * Sill child, so a round trip needs the exported element wrapped in a container first. A missing
 * Sill child yields SillInformation.Empty. Once Sill exists, every child is fetched with
 * GetElementOrThrow and parsed, and none of them is defaulted.
 */
using System;
using System.Xml.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel.ExternalData;
using Telmelia.BIM.Shared.Xml;

namespace Telmelia.BIM.ELLELIA.Exchange.ConstructionXml;

/// <summary>
///     Object factory for <see cref="SillInformation" />
/// </summary>
public static class SillInformationXmlHandler
{
    /// <summary>
    ///     Export
    /// </summary>
    /// <param name="sillInformation"></param>
    /// <returns></returns>
    public static XElement Export(SillInformation sillInformation)
    {
        if (sillInformation == null) throw new ArgumentNullException(nameof(sillInformation));

        // The container is named plain Sill, while each child name carries a Sill prefix. Values
        // are written with XElement's own content conversion, and Import reads the two flags with
        // bool.Parse, which accepts true and false in any letter case.
        var element = new XElement(Keys.Sill);
        element.Add(new XElement(Keys.OffsetDepth, sillInformation.OffsetDepth));
        element.Add(new XElement(Keys.OffsetHeight, sillInformation.OffsetHeight));
        element.Add(new XElement(Keys.LedgeAvailable, sillInformation.LedgeAvailable));
        element.Add(new XElement(Keys.LedgeThickness, sillInformation.LedgeThickness));
        element.Add(new XElement(Keys.LedgeTilt, sillInformation.LedgeTilt));
        element.Add(new XElement(Keys.LedgeDepth, sillInformation.LedgeDepth));
        element.Add(new XElement(Keys.LedgeMounting, sillInformation.LedgeMounting));
        element.Add(new XElement(Keys.LedgeDrip, sillInformation.LedgeDrip));
        element.Add(new XElement(Keys.ProfileAvailable, sillInformation.ProfileAvailable));
        element.Add(new XElement(Keys.ProfileDepth, sillInformation.ProfileDepth));
        element.Add(new XElement(Keys.ProfileHeight, sillInformation.ProfileHeight));

        return element;
    }

    /// <summary>
    ///     Import
    /// </summary>
    /// <param name="element"></param>
    /// <returns></returns>
    public static SillInformation Import(XElement element)
    {
        if (element == null) throw new ArgumentNullException(nameof(element));

        // Only a direct child is found. A Sill nested deeper, or the Sill element itself passed
        // in, gives the Empty result.
        var windowSeat = element.Element(Keys.Sill);

        if (windowSeat == null)
            // if no <Sill> node is available, return empty sill object
            return SillInformation.Empty;

        // All eleven look-ups run before any parsing, so a missing child is reported before a
        // malformed number.
        var offsetDepthElement = windowSeat.GetElementOrThrow(Keys.OffsetDepth);
        var offsetHeightElement = windowSeat.GetElementOrThrow(Keys.OffsetHeight);
        var ledgeAvailableElement = windowSeat.GetElementOrThrow(Keys.LedgeAvailable);
        var ledgeThicknessElement = windowSeat.GetElementOrThrow(Keys.LedgeThickness);
        var ledgeTiltElement = windowSeat.GetElementOrThrow(Keys.LedgeTilt);
        var ledgeDepthElement = windowSeat.GetElementOrThrow(Keys.LedgeDepth);
        var ledgeMountingElement = windowSeat.GetElementOrThrow(Keys.LedgeMounting);
        var ledgeDripElement = windowSeat.GetElementOrThrow(Keys.LedgeDrip);
        var profileAvailable = windowSeat.GetElementOrThrow(Keys.ProfileAvailable);
        var profileDepth = windowSeat.GetElementOrThrow(Keys.ProfileDepth);
        var profileHeight = windowSeat.GetElementOrThrow(Keys.ProfileHeight);

        // Arguments are positional and follow the Export order. int.Parse gets no format provider,
        // so the current culture applies, and text such as 12.5 or an empty element throws
        // FormatException.
        return new SillInformation(int.Parse(offsetDepthElement.Value), int.Parse(offsetHeightElement.Value),
            bool.Parse(ledgeAvailableElement.Value), int.Parse(ledgeThicknessElement.Value),
            int.Parse(ledgeTiltElement.Value), int.Parse(ledgeDepthElement.Value),
            int.Parse(ledgeMountingElement.Value), int.Parse(ledgeDripElement.Value),
            bool.Parse(profileAvailable.Value), int.Parse(profileDepth.Value),
            int.Parse(profileHeight.Value));
    }

    /// <summary>
    ///     Keys
    /// </summary>
    private static class Keys
    {
        public const string Sill = "Sill";
        public const string OffsetDepth = "SillOffsetDepth";
        public const string OffsetHeight = "SillOffsetHeight";
        public const string LedgeAvailable = "SillLedgeAvailable";
        public const string LedgeThickness = "SillLedgeThickness";
        public const string LedgeTilt = "SillLedgeTilt";
        public const string LedgeDepth = "SillLedgeDepth";
        public const string LedgeMounting = "SillLedgeMounting";
        public const string LedgeDrip = "SillLedgeDrip";
        public const string ProfileAvailable = "SillProfileAvailable";
        public const string ProfileDepth = "SillProfileDepth";
        public const string ProfileHeight = "SillProfileHeight";
    }
}
