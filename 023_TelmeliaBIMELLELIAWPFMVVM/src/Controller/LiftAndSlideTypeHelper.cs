using System;
using System.Drawing.Imaging;
using System.IO;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.WPF.Properties;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;

/// <summary>
/// Maps each LiftAndSlideType to the three things the layout picker shows: a translated label, a
/// translated tooltip naming each leaf's opening direction and position, and a PNG preview. The
/// three switches are kept separate, so a new enum member must be added to all of them. Otherwise
/// the unhandled method throws ArgumentOutOfRangeException for it.
/// </summary>
public static class LiftAndSlideTypeHelper
{
    /// <summary>
    /// Returns the translated short label for a layout. None has its own label, so it is valid
    /// input here, unlike in GenerateTooltipText. Any value not listed, including an undefined cast
    /// integer, throws ArgumentOutOfRangeException.
    /// </summary>
    public static string GenerateText(LiftAndSlideType liftAndSlideType)
    {
        // The German text is passed to Tx together with two numbers. Each arm carries its own
        // pair, so copying an arm for a new layout needs a new pair as well as new text.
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
    /// Returns the translated description of each leaf's opening direction and position. A lift
    /// variant and the matching slide variant share one description, because only the opening
    /// mechanism differs between them.
    /// </summary>
    public static string GenerateTooltipText(LiftAndSlideType liftAndSlideType)
    {
        // None has no arm here and falls through to the throw. Callers that can hold None must
        // check for it first, or call GenerateText, which does accept it.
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
    /// Returns a new stream with the preview encoded as PNG. It returns null only for None, and
    /// throws for any value not listed. The caller owns the returned stream and is responsible for
    /// disposing it.
    /// </summary>
    public static Stream? AsImage(LiftAndSlideType liftAndSlideType)
    {
        // Every arm builds a fresh MemoryStream, so two calls never share a stream. A consumer
        // that disposes or reads one stream does not affect any other caller.
        switch (liftAndSlideType)
        {
            // No layout is selected, so there is no picture to show. Callers must handle a null
            // result rather than expect an empty stream.
            case LiftAndSlideType.None:
                return null;
            case LiftAndSlideType.Lift2Rails2RiFe:
                // After Save returns, the stream's Position is left at the end of the written
                // bytes. A consumer that reads from the current position has to set Position back
                // to 0 first.
                var ms = new MemoryStream();
                // The bitmap is re-encoded as PNG on every call, whatever format the resource was
                // stored in. This means all arms hand out the same format.
                Resources.LiftAndSlide2Rails2RiFe.Save(ms, ImageFormat.Png);
                return ms;
            case LiftAndSlideType.Lift2Rails2FeLi:
                var ms1 = new MemoryStream();
                Resources.LiftAndSlide2Rails2FeLi.Save(ms1, ImageFormat.Png);
                return ms1;
            case LiftAndSlideType.Lift2Rails2RiLe:
                var ms2 = new MemoryStream();
                Resources.LiftAndSlide2Rails2RiLe.Save(ms2, ImageFormat.Png);
                return ms2;
            case LiftAndSlideType.Lift2Rails2ReLi:
                var ms3 = new MemoryStream();
                Resources.LiftAndSlide2Rails2ReLi.Save(ms3, ImageFormat.Png);
                return ms3;
            case LiftAndSlideType.Lift2Rails3FeRiFe:
                var ms4 = new MemoryStream();
                Resources.LiftAndSlide2Rails3FeRiFe.Save(ms4, ImageFormat.Png);
                return ms4;
            case LiftAndSlideType.Lift2Rails3FeLiFe:
                var ms5 = new MemoryStream();
                Resources.LiftAndSlide2Rails3FeLiFe.Save(ms5, ImageFormat.Png);
                return ms5;
            case LiftAndSlideType.Lift2Rails4FeLiRiFe:
                var ms6 = new MemoryStream();
                Resources.LiftAndSlide2Rails4FeLiRiFe.Save(ms6, ImageFormat.Png);
                return ms6;
            case LiftAndSlideType.Lift2Rails4ReLiRiLe:
                var ms7 = new MemoryStream();
                Resources.LiftAndSlide2Rails4ReLiRiLe.Save(ms7, ImageFormat.Png);
                return ms7;
            // The lift monorail layouts draw on resources whose names start with
            // LiftAndSlide2RailsMonorail, while their enum members start with LiftMonorail. The
            // names therefore do not line up one to one, and the mapping has to be followed arm by
            // arm.
            case LiftAndSlideType.LiftMonorail3FeLiFi:
                var ms8 = new MemoryStream();
                Resources.LiftAndSlide2RailsMonorail3FeLiFi.Save(ms8, ImageFormat.Png);
                return ms8;
            case LiftAndSlideType.LiftMonorail3FiRiFe:
                var ms9 = new MemoryStream();
                Resources.LiftAndSlide2RailsMonorail3FiRiFe.Save(ms9, ImageFormat.Png);
                return ms9;
            case LiftAndSlideType.Lift3Rails3FaLmLi:
                var ms10 = new MemoryStream();
                Resources.LiftAndSlide3Rails3FaLmLi.Save(ms10, ImageFormat.Png);
                return ms10;
            case LiftAndSlideType.Lift3Rails3FiLmLa:
                var ms11 = new MemoryStream();
                Resources.LiftAndSlide3Rails3FiLmLa.Save(ms11, ImageFormat.Png);
                return ms11;
            case LiftAndSlideType.Lift3Rails3RaLmLi:
                var ms12 = new MemoryStream();
                Resources.LiftAndSlide3Rails3RaLmLi.Save(ms12, ImageFormat.Png);
                return ms12;
            case LiftAndSlideType.Lift3Rails3RaRmLi:
                var ms13 = new MemoryStream();
                Resources.LiftAndSlide3Rails3RaRmLi.Save(ms13, ImageFormat.Png);
                return ms13;
            case LiftAndSlideType.Lift3Rails3RiLmLa:
                var ms14 = new MemoryStream();
                Resources.LiftAndSlide3Rails3RiLmLa.Save(ms14, ImageFormat.Png);
                return ms14;
            case LiftAndSlideType.Lift3Rails3RiRmLa:
                var ms15 = new MemoryStream();
                Resources.LiftAndSlide3Rails3RiRmLa.Save(ms15, ImageFormat.Png);
                return ms15;
            case LiftAndSlideType.Lift3Rails3RaRmFi:
                var ms16 = new MemoryStream();
                Resources.LiftAndSlide3Rails3RaRmFi.Save(ms16, ImageFormat.Png);
                return ms16;
            case LiftAndSlideType.Lift3Rails3RiRmFa:
                var ms17 = new MemoryStream();
                Resources.LiftAndSlide3Rails3RiRmFa.Save(ms17, ImageFormat.Png);
                return ms17;
            // From here on the slide layouts use their own Slide-prefixed resources. Lift and
            // slide variants of the same arrangement therefore show different pictures, even
            // though they share a tooltip.
            case LiftAndSlideType.Slide2Rails2RiFe:
                var ms18 = new MemoryStream();
                Resources.Slide2Rails2RiFe.Save(ms18, ImageFormat.Png);
                return ms18;
            case LiftAndSlideType.Slide2Rails2FeLi:
                var ms19 = new MemoryStream();
                Resources.Slide2Rails2FeLi.Save(ms19, ImageFormat.Png);
                return ms19;
            case LiftAndSlideType.Slide2Rails2RiLe:
                var ms20 = new MemoryStream();
                Resources.Slide2Rails2RiLe.Save(ms20, ImageFormat.Png);
                return ms20;
            case LiftAndSlideType.Slide2Rails2ReLi:
                var ms21 = new MemoryStream();
                Resources.Slide2Rails2ReLi.Save(ms21, ImageFormat.Png);
                return ms21;
            case LiftAndSlideType.Slide2Rails3FeRiFe:
                var ms22 = new MemoryStream();
                Resources.Slide2Rails3FeRiFe.Save(ms22, ImageFormat.Png);
                return ms22;
            case LiftAndSlideType.Slide2Rails3FeLiFe:
                var ms23 = new MemoryStream();
                Resources.Slide2Rails3FeLiFe.Save(ms23, ImageFormat.Png);
                return ms23;
            case LiftAndSlideType.Slide2Rails4FeLiRiFe:
                var ms24 = new MemoryStream();
                Resources.Slide2Rails4FeLiRiFe.Save(ms24, ImageFormat.Png);
                return ms24;
            case LiftAndSlideType.Slide2Rails4ReLiRiLe:
                var ms25 = new MemoryStream();
                Resources.Slide2Rails4ReLiRiLe.Save(ms25, ImageFormat.Png);
                return ms25;
            case LiftAndSlideType.Slide2RailsMonorail3FiRiFe:
                var ms26 = new MemoryStream();
                Resources.Slide2RailsMonorail3FiRiFe.Save(ms26, ImageFormat.Png);
                return ms26;
            case LiftAndSlideType.Slide2RailsMonorail3FeLiFi:
                var ms27 = new MemoryStream();
                Resources.Slide2RailsMonorail3FeLiFi.Save(ms27, ImageFormat.Png);
                return ms27;
            case LiftAndSlideType.Slide3Rails3FaLmLi:
                var ms28 = new MemoryStream();
                Resources.Slide3Rails3FaLmLi.Save(ms28, ImageFormat.Png);
                return ms28;
            case LiftAndSlideType.Slide3Rails3FiLmLa:
                var ms29 = new MemoryStream();
                Resources.Slide3Rails3FiLmLa.Save(ms29, ImageFormat.Png);
                return ms29;
            case LiftAndSlideType.Slide3Rails3RaLmLi:
                var ms30 = new MemoryStream();
                Resources.Slide3Rails3RaLmLi.Save(ms30, ImageFormat.Png);
                return ms30;
            case LiftAndSlideType.Slide3Rails3RaRmLi:
                var ms31 = new MemoryStream();
                Resources.Slide3Rails3RaRmLi.Save(ms31, ImageFormat.Png);
                return ms31;
            case LiftAndSlideType.Slide3Rails3RiLmLa:
                var ms32 = new MemoryStream();
                Resources.Slide3Rails3RiLmLa.Save(ms32, ImageFormat.Png);
                return ms32;
            case LiftAndSlideType.Slide3Rails3RiRmLa:
                var ms33 = new MemoryStream();
                Resources.Slide3Rails3RiRmLa.Save(ms33, ImageFormat.Png);
                return ms33;
            case LiftAndSlideType.Slide3Rails3RaRmFi:
                var ms34 = new MemoryStream();
                Resources.Slide3Rails3RaRmFi.Save(ms34, ImageFormat.Png);
                return ms34;
            case LiftAndSlideType.Slide3Rails3RiRmFa:
                var ms35 = new MemoryStream();
                Resources.Slide3Rails3RiRmFa.Save(ms35, ImageFormat.Png);
                return ms35;
            // An undefined or newly added enum value fails loudly here instead of returning null.
            // This keeps null reserved to mean None.
            default:
                throw new ArgumentOutOfRangeException(nameof(liftAndSlideType), liftAndSlideType, null);
        }
    }
}
