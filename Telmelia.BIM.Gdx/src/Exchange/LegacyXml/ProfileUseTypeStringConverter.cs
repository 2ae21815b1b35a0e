/*
 * Converts between profile use type enum values and their upper-case text names, in both
 * directions, through two switches over the same 24 constants. Each listed name maps to one enum
 * member and back, so each of the 24 listed members survives conversion to text and back
 * unchanged. Any input outside the table falls to Unknown, as the text "UNKNOWN" or as the enum
 * member.
 */
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.Gdx.Exchange.LegacyXml
{
    public static class ProfileUseTypeStringConverter
    {
        /// <summary>
        /// These constants are the exact spellings on both sides of the conversion; changing one
        /// changes both the accepted input and the written output, so text written with the old
        /// spelling would then parse as Unknown.
        /// </summary>
        private const string Unknown = "UNKNOWN";
        private const string Frame = "FRAME";
        private const string Sash = "SASH";
        private const string Adaptor = "ADAPTOR";
        private const string GlazingBead = "GLAZINGBEAD";
        private const string Connector = "CONNECTOR";
        private const string GlazingGasket = "GLAZINGGASKET";
        private const string Gasket = "GASKET";
        private const string BottomAccessory = "BOTTOMACCESSORY";
        private const string EspagRod = "ESPAGROD";
        private const string Accessory = "ACCESSORY";
        private const string GlazingBeadAccessory = "GLAZINGBEADACCESSORY";
        private const string GlassSupport = "GLASSSUPPORT";
        private const string WallConnectionAccessory = "WALLCONNECTIONACCESSORY";
        private const string CouplingAccessory = "COUPLINGACCESSORY";
        private const string FrameRail = "FRAMERAIL";
        private const string FrameAccessory = "FRAMEACCESSORY";
        private const string SashRail = "SASHRAIL";
        private const string Sleeve = "SLEEVE";
        private const string AddOn = "ADDON";
        private const string FrameGasket = "FRAMEGASKET";
        private const string MeetingStile = "MEETINGSTILE";
        private const string SetArticle = "SETARTICLE";
        /// <summary>
        /// A new use type needs a constant here plus a case in each of the two switches.
        /// </summary>
        private const string SheetMetal = "SHEETMETAL";

        public static LogiKalProfileUseType StringToEnum(string profileUseTypeString)
        {
            // Matching is exact and case-sensitive, so "Frame" or "FRAME " with a trailing space
            // falls to the default; a null string matches no case and also yields Unknown, so this
            // method does not throw.
            switch (profileUseTypeString)
            {
                // These cases must stay in step with EnumToString below: a name added here but not
                // there is read correctly but written back as "UNKNOWN".
                case Unknown: return LogiKalProfileUseType.Unknown;
                case Frame: return LogiKalProfileUseType.Frame;
                case Sash: return LogiKalProfileUseType.Sash;
                case Adaptor: return LogiKalProfileUseType.Adaptor;
                case GlazingBead: return LogiKalProfileUseType.GlazingBead;
                case Connector: return LogiKalProfileUseType.Connector;
                case GlazingGasket: return LogiKalProfileUseType.GlazingGasket;
                case Gasket: return LogiKalProfileUseType.Gasket;
                case BottomAccessory: return LogiKalProfileUseType.BottomAccessory;
                case EspagRod: return LogiKalProfileUseType.EspagRod;
                case Accessory: return LogiKalProfileUseType.Accessory;
                case GlazingBeadAccessory: return LogiKalProfileUseType.GlazingBeadAccessory;
                case GlassSupport: return LogiKalProfileUseType.GlassSupport;
                case WallConnectionAccessory: return LogiKalProfileUseType.WallConnectionAccessory;
                case CouplingAccessory: return LogiKalProfileUseType.CouplingAccessory;
                case FrameRail: return LogiKalProfileUseType.FrameRail;
                case FrameAccessory: return LogiKalProfileUseType.FrameAccessory;
                case SashRail: return LogiKalProfileUseType.SashRail;
                case Sleeve: return LogiKalProfileUseType.Sleeve;
                case AddOn: return LogiKalProfileUseType.AddOn;
                case FrameGasket: return LogiKalProfileUseType.FrameGasket;
                case MeetingStile: return LogiKalProfileUseType.MeetingStile;
                case SetArticle: return LogiKalProfileUseType.SetArticle;
                case SheetMetal: return LogiKalProfileUseType.SheetMetal;
                // Unrecognised text is not reported; the result cannot be told apart from an
                // explicit "UNKNOWN".
                default: return LogiKalProfileUseType.Unknown;
            }
        }

        public static string EnumToString(LogiKalProfileUseType profileUseTypeString)
        {
            // Members missing from this switch, including a numeric value cast to the enum that
            // has no name, are written as "UNKNOWN", which StringToEnum then reads back as
            // Unknown.
            switch (profileUseTypeString)
            {
                case LogiKalProfileUseType.Unknown: return Unknown;
                case LogiKalProfileUseType.Frame: return Frame;
                case LogiKalProfileUseType.Sash: return Sash;
                case LogiKalProfileUseType.Adaptor: return Adaptor;
                case LogiKalProfileUseType.GlazingBead: return GlazingBead;
                case LogiKalProfileUseType.Connector: return Connector;
                case LogiKalProfileUseType.GlazingGasket: return GlazingGasket;
                case LogiKalProfileUseType.Gasket: return Gasket;
                case LogiKalProfileUseType.BottomAccessory: return BottomAccessory;
                case LogiKalProfileUseType.EspagRod: return EspagRod;
                case LogiKalProfileUseType.Accessory: return Accessory;
                case LogiKalProfileUseType.GlazingBeadAccessory: return GlazingBeadAccessory;
                case LogiKalProfileUseType.GlassSupport: return GlassSupport;
                case LogiKalProfileUseType.WallConnectionAccessory: return WallConnectionAccessory;
                case LogiKalProfileUseType.CouplingAccessory: return CouplingAccessory;
                case LogiKalProfileUseType.FrameRail: return FrameRail;
                case LogiKalProfileUseType.FrameAccessory: return FrameAccessory;
                case LogiKalProfileUseType.SashRail: return SashRail;
                case LogiKalProfileUseType.Sleeve: return Sleeve;
                case LogiKalProfileUseType.AddOn: return AddOn;
                case LogiKalProfileUseType.FrameGasket: return FrameGasket;
                case LogiKalProfileUseType.MeetingStile: return MeetingStile;
                case LogiKalProfileUseType.SetArticle: return SetArticle;
                case LogiKalProfileUseType.SheetMetal: return SheetMetal;
                // The fallback keeps the output inside the 24 names that StringToEnum accepts.
                default: return Unknown;
            }
        }
    }
}
