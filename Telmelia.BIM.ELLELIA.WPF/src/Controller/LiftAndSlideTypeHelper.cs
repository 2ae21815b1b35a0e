/*
 * Turns a LiftAndSlideType value into three things a view can show for it: a translated label, a
 * translated tooltip and a PNG image stream. Each method is a standalone switch over the same
 * enum, so they share no state and can be called in any order. The label and tooltip come from
 * GlobalTranslation.Instance.Tx, which is given a German text, 900 and a per-entry number. The
 * image is a bitmap from the project Resources, encoded to PNG. The methods treat None
 * differently: the label has text for it, the image is null and the tooltip throws, while any
 * value outside the listed cases throws ArgumentOutOfRangeException in all three.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.WPF.Properties;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;

/// <summary>
/// Every member is static and reads only its argument, the translation singleton or Resources, so
/// it can be called from bindings or view models without creating an instance.
/// </summary>
public static class LiftAndSlideTypeHelper
{
    /// <summary>
    /// Returns the display label for a type by calling Tx with the German text, 900 and a number
    /// that differs for each arm. Lift and slide members of the same layout have separate entries
    /// with separate numbers, so the two families get distinct labels. None gets its own label
    /// rather than throwing, so a list built from every member can show an entry for it.
    /// </summary>
    public static string GenerateText(LiftAndSlideType liftAndSlideType)
    {
        // Each enum member needs its own arm here. A member added to LiftAndSlideType without an
        // arm still compiles because of the discard, but it throws ArgumentOutOfRangeException at
        // run time. A matching arm or case is also needed in GenerateTooltipText (except for None)
        // and in AsImage. Each arm here uses a distinct second number, so a new arm should get a
        // new one rather than a copied one.
        return liftAndSlideType switch
        {
            LiftAndSlideType.None => GlobalTranslation.Instance.Tx("Keine HST-Belegung", 900, 593),
            LiftAndSlideType.Lift2Rails2RiFe => GlobalTranslation.Instance.Tx("HST 2-bahnig 2-flg RiFa", 900, 572),
            LiftAndSlideType.Lift2Rails2FeLi => GlobalTranslation.Instance.Tx("HST 2-bahnig 2-flg FaLi", 900, 573),
            LiftAndSlideType.Lift2Rails2RiLe => GlobalTranslation.Instance.Tx("HST 2-bahnig 2-flg RiLa", 900, 574),
            LiftAndSlideType.Lift2Rails2ReLi => GlobalTranslation.Instance.Tx("HST 2-bahnig 2-flg RaLi", 900, 575),
            LiftAndSlideType.Lift2Rails3FeRiFe => GlobalTranslation.Instance.Tx("HST 2-bahnig 2-flg FaRiFa", 900, 576),
            LiftAndSlideType.Lift2Rails3FeLiFe => GlobalTranslation.Instance.Tx("HST 2-bahnig 2-flg FaLiFa", 900, 577),
            LiftAndSlideType.Lift2Rails4FeLiRiFe => GlobalTranslation.Instance.Tx("HST 2-bahnig 2-flg FaLiRiFa", 900, 578),
            LiftAndSlideType.Lift2Rails4ReLiRiLe => GlobalTranslation.Instance.Tx("HST 2-bahnig 2-flg RaLiRiLa", 900, 579),
            LiftAndSlideType.LiftMonorail3FiRiFe => GlobalTranslation.Instance.Tx("HST 1-bahnig 3-flg FiRiFa", 900, 766),
            LiftAndSlideType.LiftMonorail3FeLiFi => GlobalTranslation.Instance.Tx("HST 1-bahnig 3-flg FaLiFi", 900, 767),
            LiftAndSlideType.Lift3Rails3FaLmLi => GlobalTranslation.Instance.Tx("HST 3-bahnig 3-flg FaLmLi", 900, 1005),
            LiftAndSlideType.Lift3Rails3FiLmLa => GlobalTranslation.Instance.Tx("HST 3-bahnig 3-flg FiLmLa", 900, 1006),
            LiftAndSlideType.Lift3Rails3RaLmLi => GlobalTranslation.Instance.Tx("HST 3-bahnig 3-flg RaLmLi", 900, 1007),
            LiftAndSlideType.Lift3Rails3RaRmLi => GlobalTranslation.Instance.Tx("HST 3-bahnig 3-flg RaRmLi", 900, 1008),
            LiftAndSlideType.Lift3Rails3RiLmLa => GlobalTranslation.Instance.Tx("HST 3-bahnig 3-flg RiLmLa", 900, 1009),
            LiftAndSlideType.Lift3Rails3RiRmLa => GlobalTranslation.Instance.Tx("HST 3-bahnig 3-flg RiRmLa", 900, 1010),
            LiftAndSlideType.Lift3Rails3RaRmFi => GlobalTranslation.Instance.Tx("HST 3-bahnig 3-flg RaRmFi", 900, 1011),
            LiftAndSlideType.Lift3Rails3RiRmFa => GlobalTranslation.Instance.Tx("HST 3-bahnig 3-flg RiRmFa", 900, 1012),
            // Slides
            LiftAndSlideType.Slide2Rails2RiFe => GlobalTranslation.Instance.Tx("Schiebetür 2-bahnig 2-flg RiFa", 900, 797),
            LiftAndSlideType.Slide2Rails2FeLi => GlobalTranslation.Instance.Tx("Schiebetür 2-bahnig 2-flg FaLi", 900, 798),
            LiftAndSlideType.Slide2Rails2RiLe => GlobalTranslation.Instance.Tx("Schiebetür 2-bahnig 2-flg RiLa", 900, 799),
            LiftAndSlideType.Slide2Rails2ReLi => GlobalTranslation.Instance.Tx("Schiebetür 2-bahnig 2-flg RaLi", 900, 800),
            LiftAndSlideType.Slide2Rails3FeRiFe => GlobalTranslation.Instance.Tx("Schiebetür 2-bahnig 2-flg FaRiFa", 900, 801),
            LiftAndSlideType.Slide2Rails3FeLiFe => GlobalTranslation.Instance.Tx("Schiebetür 2-bahnig 2-flg FaLiFa", 900, 802),
            LiftAndSlideType.Slide2Rails4FeLiRiFe => GlobalTranslation.Instance.Tx("Schiebetür 2-bahnig 2-flg FaLiRiFa", 900, 803),
            LiftAndSlideType.Slide2Rails4ReLiRiLe => GlobalTranslation.Instance.Tx("Schiebetür 2-bahnig 2-flg RaLiRiLa", 900, 804),
            LiftAndSlideType.Slide2RailsMonorail3FeLiFi => GlobalTranslation.Instance.Tx("Schiebetür 1-bahnig 3-flg FaLiFi", 900, 805),
            LiftAndSlideType.Slide2RailsMonorail3FiRiFe => GlobalTranslation.Instance.Tx("Schiebetür 1-bahnig 3-flg FiRiFa", 900, 806),
            LiftAndSlideType.Slide3Rails3FaLmLi => GlobalTranslation.Instance.Tx("Schiebetür 3-bahnig 3-flg FaLmLi", 900, 1013),
            LiftAndSlideType.Slide3Rails3FiLmLa => GlobalTranslation.Instance.Tx("Schiebetür 3-bahnig 3-flg FiLmLa", 900, 1014),
            LiftAndSlideType.Slide3Rails3RaLmLi => GlobalTranslation.Instance.Tx("Schiebetür 3-bahnig 3-flg RaLmLi", 900, 1015),
            LiftAndSlideType.Slide3Rails3RaRmLi => GlobalTranslation.Instance.Tx("Schiebetür 3-bahnig 3-flg RaRmLi", 900, 1016),
            LiftAndSlideType.Slide3Rails3RiLmLa => GlobalTranslation.Instance.Tx("Schiebetür 3-bahnig 3-flg RiLmLa", 900, 1017),
            LiftAndSlideType.Slide3Rails3RiRmLa => GlobalTranslation.Instance.Tx("Schiebetür 3-bahnig 3-flg RiRmLa", 900, 1018),
            LiftAndSlideType.Slide3Rails3RaRmFi => GlobalTranslation.Instance.Tx("Schiebetür 3-bahnig 3-flg RaRmFi", 900, 1019),
            LiftAndSlideType.Slide3Rails3RiRmFa => GlobalTranslation.Instance.Tx("Schiebetür 3-bahnig 3-flg RiRmFa", 900, 1020),
            _ => throw new ArgumentOutOfRangeException(nameof(liftAndSlideType), liftAndSlideType, null)
        };
    }

    /// <summary>
    /// Returns a longer description for the tooltip. Unlike GenerateText, each arm covers the Lift
    /// member and the Slide member of one layout with an or pattern, so both members of a pair get
    /// the same text and share one translation number. For example, Lift2Rails2RiFe and
    /// Slide2Rails2RiFe both resolve through number 580.
    /// </summary>
    public static string GenerateTooltipText(LiftAndSlideType liftAndSlideType)
    {
        // None has no arm, so it falls into the discard and throws ArgumentOutOfRangeException.
        // Callers must check for None before asking for a tooltip, even though GenerateText
        // accepts it. The arms are listed in a different order than in GenerateText, which has no
        // effect because no two patterns overlap.
        return liftAndSlideType switch
        {
            LiftAndSlideType.Lift2Rails2RiFe or LiftAndSlideType.Slide2Rails2RiFe => GlobalTranslation.Instance.Tx("Rechts öffnend innen, Fest außen", 900, 580),
            LiftAndSlideType.Lift2Rails2FeLi or LiftAndSlideType.Slide2Rails2FeLi => GlobalTranslation.Instance.Tx("Fest außen, Links öffnend innen", 900, 581),
            LiftAndSlideType.Lift2Rails2RiLe or LiftAndSlideType.Slide2Rails2RiLe => GlobalTranslation.Instance.Tx("Rechts öffnend innen, Links öffnend außen", 900, 582),
            LiftAndSlideType.Lift2Rails2ReLi or LiftAndSlideType.Slide2Rails2ReLi => GlobalTranslation.Instance.Tx("Rechts öffnend außen, Links öffnend innen", 900, 583),
            LiftAndSlideType.Lift2Rails3FeRiFe or LiftAndSlideType.Slide2Rails3FeRiFe => GlobalTranslation.Instance.Tx("Fest außen, Rechts öffnend innen, Fest außen", 900, 584),
            LiftAndSlideType.Lift2Rails3FeLiFe or LiftAndSlideType.Slide2Rails3FeLiFe => GlobalTranslation.Instance.Tx("Fest außen, Links öffnend innen, Fest außen", 900, 585),
            LiftAndSlideType.Lift2Rails4FeLiRiFe or LiftAndSlideType.Slide2Rails4FeLiRiFe => GlobalTranslation.Instance.Tx("Fest außen, Links öffnend innen, Rechts öffnend innen, Fest außen", 900, 586),
            LiftAndSlideType.Lift2Rails4ReLiRiLe or LiftAndSlideType.Slide2Rails4ReLiRiLe => GlobalTranslation.Instance.Tx("Rechts öffnend außen, Links öffnend innen, Rechts öffnend innen, Links öffnend außen", 900, 587),
            LiftAndSlideType.LiftMonorail3FiRiFe or LiftAndSlideType.Slide2RailsMonorail3FiRiFe => GlobalTranslation.Instance.Tx("Fest innen, Rechts öffnend innen, Fest außen", 900, 768),
            LiftAndSlideType.LiftMonorail3FeLiFi or LiftAndSlideType.Slide2RailsMonorail3FeLiFi => GlobalTranslation.Instance.Tx("Fest außen, Links öffnend innen, Fest innen", 900, 769),
            LiftAndSlideType.Lift3Rails3RaLmLi or LiftAndSlideType.Slide3Rails3RaLmLi => GlobalTranslation.Instance.Tx("Rechts öffnend außen, Links öffnend mittig, Links öffnend innen", 900, 1021),
            LiftAndSlideType.Lift3Rails3FaLmLi or LiftAndSlideType.Slide3Rails3FaLmLi => GlobalTranslation.Instance.Tx("Fest außen, Links öffnend mittig, Links öffnend innen", 900, 1022),
            LiftAndSlideType.Lift3Rails3RaRmLi or LiftAndSlideType.Slide3Rails3RaRmLi => GlobalTranslation.Instance.Tx("Rechts öffnend außen, Rechts öffnend mittig, Links öffnend innen", 900, 1023),
            LiftAndSlideType.Lift3Rails3RiLmLa or LiftAndSlideType.Slide3Rails3RiLmLa => GlobalTranslation.Instance.Tx("Rechts öffnend innen, Links öffnend mittig, Links öffnend außen", 900, 1024),
            LiftAndSlideType.Lift3Rails3FiLmLa or LiftAndSlideType.Slide3Rails3FiLmLa => GlobalTranslation.Instance.Tx("Fest innen, Links öffnend mittig, Links öffnend außen", 900, 1025),
            LiftAndSlideType.Lift3Rails3RiRmLa or LiftAndSlideType.Slide3Rails3RiRmLa => GlobalTranslation.Instance.Tx("Rechts öffnend innen, Rechts öffnend mittig, Links öffnend außen", 900, 1026),
            LiftAndSlideType.Lift3Rails3RaRmFi or LiftAndSlideType.Slide3Rails3RaRmFi => GlobalTranslation.Instance.Tx("Rechts öffnend außen, Rechts öffnend mittig, Fest innen", 900, 1027),
            LiftAndSlideType.Lift3Rails3RiRmFa or LiftAndSlideType.Slide3Rails3RiRmFa => GlobalTranslation.Instance.Tx("Rechts öffnend innen, Rechts öffnend mittig, Fest außen", 900, 1028),
            _ => throw new ArgumentOutOfRangeException(nameof(liftAndSlideType), liftAndSlideType, null)
        };
    }

    /// <summary>
    /// Encodes the bitmap for a type into a new in-memory PNG and returns it, or returns null for
    /// None. Every call allocates and fills a fresh MemoryStream, and nothing is cached between
    /// calls, so the caller owns the result and is responsible for disposing it. Lift members load
    /// the LiftAndSlide-prefixed resources and Slide members load resources without that prefix, so
    /// unlike the tooltip the two families get separate images.
    /// </summary>
    public static Stream? AsImage(LiftAndSlideType liftAndSlideType)
    {
        // Each case repeats the same three steps with a different resource. To add a member, copy
        // one case and change only the resource, keeping ImageFormat.Png so every returned stream
        // holds the same encoding.
        switch (liftAndSlideType)
        {
            // None is the only case that returns null, which is why the return type is nullable;
            // consumers must handle a missing image.
            case LiftAndSlideType.None:
                return null;
            case LiftAndSlideType.Lift2Rails2RiFe:
                // A new stream per case keeps results independent, so two callers never share one
                // stream or its position.
                var lift2Rails2RiFePng = new MemoryStream();
                // Save writes the encoded PNG at the stream's current position, which is 0 for a
                // new MemoryStream. Afterwards the position sits at the end of the written data,
                // so a reader that expects to start at the beginning has to seek back to 0 first.
                Resources.LiftAndSlide2Rails2RiFe.Save(lift2Rails2RiFePng, ImageFormat.Png);
                // The stream is returned still open. Disposing it here would hand the caller an
                // unusable object.
                return lift2Rails2RiFePng;
            case LiftAndSlideType.Lift2Rails2FeLi:
                var lift2Rails2FeLiPng = new MemoryStream();
                Resources.LiftAndSlide2Rails2FeLi.Save(lift2Rails2FeLiPng, ImageFormat.Png);
                return lift2Rails2FeLiPng;
            case LiftAndSlideType.Lift2Rails2RiLe:
                var lift2Rails2RiLePng = new MemoryStream();
                Resources.LiftAndSlide2Rails2RiLe.Save(lift2Rails2RiLePng, ImageFormat.Png);
                return lift2Rails2RiLePng;
            case LiftAndSlideType.Lift2Rails2ReLi:
                var lift2Rails2ReLiPng = new MemoryStream();
                Resources.LiftAndSlide2Rails2ReLi.Save(lift2Rails2ReLiPng, ImageFormat.Png);
                return lift2Rails2ReLiPng;
            case LiftAndSlideType.Lift2Rails3FeRiFe:
                var lift2Rails3FeRiFePng = new MemoryStream();
                Resources.LiftAndSlide2Rails3FeRiFe.Save(lift2Rails3FeRiFePng, ImageFormat.Png);
                return lift2Rails3FeRiFePng;
            case LiftAndSlideType.Lift2Rails3FeLiFe:
                var lift2Rails3FeLiFePng = new MemoryStream();
                Resources.LiftAndSlide2Rails3FeLiFe.Save(lift2Rails3FeLiFePng, ImageFormat.Png);
                return lift2Rails3FeLiFePng;
            case LiftAndSlideType.Lift2Rails4FeLiRiFe:
                var lift2Rails4FeLiRiFePng = new MemoryStream();
                Resources.LiftAndSlide2Rails4FeLiRiFe.Save(lift2Rails4FeLiRiFePng, ImageFormat.Png);
                return lift2Rails4FeLiRiFePng;
            case LiftAndSlideType.Lift2Rails4ReLiRiLe:
                var lift2Rails4ReLiRiLePng = new MemoryStream();
                Resources.LiftAndSlide2Rails4ReLiRiLe.Save(lift2Rails4ReLiRiLePng, ImageFormat.Png);
                return lift2Rails4ReLiRiLePng;
            // The lift monorail members use resources named LiftAndSlide2RailsMonorail…. In this
            // switch, FeLiFi comes before FiRiFe, the reverse of GenerateText; the order has no
            // effect because every case label is distinct.
            case LiftAndSlideType.LiftMonorail3FeLiFi:
                var liftMonorail3FeLiFiPng = new MemoryStream();
                Resources.LiftAndSlide2RailsMonorail3FeLiFi.Save(liftMonorail3FeLiFiPng, ImageFormat.Png);
                return liftMonorail3FeLiFiPng;
            case LiftAndSlideType.LiftMonorail3FiRiFe:
                var liftMonorail3FiRiFePng = new MemoryStream();
                Resources.LiftAndSlide2RailsMonorail3FiRiFe.Save(liftMonorail3FiRiFePng, ImageFormat.Png);
                return liftMonorail3FiRiFePng;
            // The three-rail lift cases each map to a LiftAndSlide3Rails resource whose suffix
            // equals the member's suffix. Renaming or removing one of those resources breaks
            // compilation here.
            case LiftAndSlideType.Lift3Rails3FaLmLi:
                var lift3Rails3FaLmLiPng = new MemoryStream();
                Resources.LiftAndSlide3Rails3FaLmLi.Save(lift3Rails3FaLmLiPng, ImageFormat.Png);
                return lift3Rails3FaLmLiPng;
            case LiftAndSlideType.Lift3Rails3FiLmLa:
                var lift3Rails3FiLmLaPng = new MemoryStream();
                Resources.LiftAndSlide3Rails3FiLmLa.Save(lift3Rails3FiLmLaPng, ImageFormat.Png);
                return lift3Rails3FiLmLaPng;
            case LiftAndSlideType.Lift3Rails3RaLmLi:
                var lift3Rails3RaLmLiPng = new MemoryStream();
                Resources.LiftAndSlide3Rails3RaLmLi.Save(lift3Rails3RaLmLiPng, ImageFormat.Png);
                return lift3Rails3RaLmLiPng;
            case LiftAndSlideType.Lift3Rails3RaRmLi:
                var lift3Rails3RaRmLiPng = new MemoryStream();
                Resources.LiftAndSlide3Rails3RaRmLi.Save(lift3Rails3RaRmLiPng, ImageFormat.Png);
                return lift3Rails3RaRmLiPng;
            case LiftAndSlideType.Lift3Rails3RiLmLa:
                var lift3Rails3RiLmLaPng = new MemoryStream();
                Resources.LiftAndSlide3Rails3RiLmLa.Save(lift3Rails3RiLmLaPng, ImageFormat.Png);
                return lift3Rails3RiLmLaPng;
            case LiftAndSlideType.Lift3Rails3RiRmLa:
                var lift3Rails3RiRmLaPng = new MemoryStream();
                Resources.LiftAndSlide3Rails3RiRmLa.Save(lift3Rails3RiRmLaPng, ImageFormat.Png);
                return lift3Rails3RiRmLaPng;
            case LiftAndSlideType.Lift3Rails3RaRmFi:
                var lift3Rails3RaRmFiPng = new MemoryStream();
                Resources.LiftAndSlide3Rails3RaRmFi.Save(lift3Rails3RaRmFiPng, ImageFormat.Png);
                return lift3Rails3RaRmFiPng;
            case LiftAndSlideType.Lift3Rails3RiRmFa:
                var lift3Rails3RiRmFaPng = new MemoryStream();
                Resources.LiftAndSlide3Rails3RiRmFa.Save(lift3Rails3RiRmFaPng, ImageFormat.Png);
                return lift3Rails3RiRmFaPng;
            // From here on, the Slide members map to resources named exactly like the member,
            // without the LiftAndSlide prefix. For example, Slide2Rails2RiFe loads
            // Resources.Slide2Rails2RiFe, while Lift2Rails2RiFe above loads
            // Resources.LiftAndSlide2Rails2RiFe.
            case LiftAndSlideType.Slide2Rails2RiFe:
                var slide2Rails2RiFePng = new MemoryStream();
                Resources.Slide2Rails2RiFe.Save(slide2Rails2RiFePng, ImageFormat.Png);
                return slide2Rails2RiFePng;
            case LiftAndSlideType.Slide2Rails2FeLi:
                var slide2Rails2FeLiPng = new MemoryStream();
                Resources.Slide2Rails2FeLi.Save(slide2Rails2FeLiPng, ImageFormat.Png);
                return slide2Rails2FeLiPng;
            case LiftAndSlideType.Slide2Rails2RiLe:
                var slide2Rails2RiLePng = new MemoryStream();
                Resources.Slide2Rails2RiLe.Save(slide2Rails2RiLePng, ImageFormat.Png);
                return slide2Rails2RiLePng;
            case LiftAndSlideType.Slide2Rails2ReLi:
                var slide2Rails2ReLiPng = new MemoryStream();
                Resources.Slide2Rails2ReLi.Save(slide2Rails2ReLiPng, ImageFormat.Png);
                return slide2Rails2ReLiPng;
            case LiftAndSlideType.Slide2Rails3FeRiFe:
                var slide2Rails3FeRiFePng = new MemoryStream();
                Resources.Slide2Rails3FeRiFe.Save(slide2Rails3FeRiFePng, ImageFormat.Png);
                return slide2Rails3FeRiFePng;
            case LiftAndSlideType.Slide2Rails3FeLiFe:
                var slide2Rails3FeLiFePng = new MemoryStream();
                Resources.Slide2Rails3FeLiFe.Save(slide2Rails3FeLiFePng, ImageFormat.Png);
                return slide2Rails3FeLiFePng;
            case LiftAndSlideType.Slide2Rails4FeLiRiFe:
                var slide2Rails4FeLiRiFePng = new MemoryStream();
                Resources.Slide2Rails4FeLiRiFe.Save(slide2Rails4FeLiRiFePng, ImageFormat.Png);
                return slide2Rails4FeLiRiFePng;
            case LiftAndSlideType.Slide2Rails4ReLiRiLe:
                var slide2Rails4ReLiRiLePng = new MemoryStream();
                Resources.Slide2Rails4ReLiRiLe.Save(slide2Rails4ReLiRiLePng, ImageFormat.Png);
                return slide2Rails4ReLiRiLePng;
            case LiftAndSlideType.Slide2RailsMonorail3FiRiFe:
                var slide2RailsMonorail3FiRiFePng = new MemoryStream();
                Resources.Slide2RailsMonorail3FiRiFe.Save(slide2RailsMonorail3FiRiFePng, ImageFormat.Png);
                return slide2RailsMonorail3FiRiFePng;
            case LiftAndSlideType.Slide2RailsMonorail3FeLiFi:
                var slide2RailsMonorail3FeLiFiPng = new MemoryStream();
                Resources.Slide2RailsMonorail3FeLiFi.Save(slide2RailsMonorail3FeLiFiPng, ImageFormat.Png);
                return slide2RailsMonorail3FeLiFiPng;
            // As with the lift cases, the three-rail slide resources share the member's suffix;
            // for example, Slide3Rails3RiRmFa loads Resources.Slide3Rails3RiRmFa.
            case LiftAndSlideType.Slide3Rails3FaLmLi:
                var slide3Rails3FaLmLiPng = new MemoryStream();
                Resources.Slide3Rails3FaLmLi.Save(slide3Rails3FaLmLiPng, ImageFormat.Png);
                return slide3Rails3FaLmLiPng;
            case LiftAndSlideType.Slide3Rails3FiLmLa:
                var slide3Rails3FiLmLaPng = new MemoryStream();
                Resources.Slide3Rails3FiLmLa.Save(slide3Rails3FiLmLaPng, ImageFormat.Png);
                return slide3Rails3FiLmLaPng;
            case LiftAndSlideType.Slide3Rails3RaLmLi:
                var slide3Rails3RaLmLiPng = new MemoryStream();
                Resources.Slide3Rails3RaLmLi.Save(slide3Rails3RaLmLiPng, ImageFormat.Png);
                return slide3Rails3RaLmLiPng;
            case LiftAndSlideType.Slide3Rails3RaRmLi:
                var slide3Rails3RaRmLiPng = new MemoryStream();
                Resources.Slide3Rails3RaRmLi.Save(slide3Rails3RaRmLiPng, ImageFormat.Png);
                return slide3Rails3RaRmLiPng;
            case LiftAndSlideType.Slide3Rails3RiLmLa:
                var slide3Rails3RiLmLaPng = new MemoryStream();
                Resources.Slide3Rails3RiLmLa.Save(slide3Rails3RiLmLaPng, ImageFormat.Png);
                return slide3Rails3RiLmLaPng;
            case LiftAndSlideType.Slide3Rails3RiRmLa:
                var slide3Rails3RiRmLaPng = new MemoryStream();
                Resources.Slide3Rails3RiRmLa.Save(slide3Rails3RiRmLaPng, ImageFormat.Png);
                return slide3Rails3RiRmLaPng;
            case LiftAndSlideType.Slide3Rails3RaRmFi:
                var slide3Rails3RaRmFiPng = new MemoryStream();
                Resources.Slide3Rails3RaRmFi.Save(slide3Rails3RaRmFiPng, ImageFormat.Png);
                return slide3Rails3RaRmFiPng;
            case LiftAndSlideType.Slide3Rails3RiRmFa:
                var slide3Rails3RiRmFaPng = new MemoryStream();
                Resources.Slide3Rails3RiRmFa.Save(slide3Rails3RiRmFaPng, ImageFormat.Png);
                return slide3Rails3RiRmFaPng;
            // Reached for any value with no case, including an integer cast to the enum that
            // matches no member. The exception names the parameter and carries the offending
            // value, so the failing member shows up in the message.
            default:
                throw new ArgumentOutOfRangeException(nameof(liftAndSlideType), liftAndSlideType, null);
        }
    }
}
