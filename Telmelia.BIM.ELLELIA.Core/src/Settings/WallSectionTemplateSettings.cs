/*
 * Flat record describing one wall section template. It holds an overall strength, interior and
 * exterior strengths with four side values each, a rebate distance, a split flag, three reference
 * flags (exterior, floor, ceiling), and optional sill ledge and sill profile data. No initializers
 * are set, so every value starts at zero or false. ApplyFrom copies all 22 properties one to one.
 * A new property must also be copied there, otherwise Clone and WallSectionSettings.ApplyFrom
 * leave it at zero or false.
 */
using System;

namespace Telmelia.BIM.ELLELIA.Core.Settings
{
    public sealed class WallSectionTemplateSettings : ISettings<WallSectionTemplateSettings>
    {
        public WallSectionTemplateSettings()
        {
        }

        public int OverallStrength { get; set; }

        public bool WallSplit { get; set; }

        public bool UseExteriorReference { get; set; }

        public bool UseFloorReference { get; set; }

        public bool UseCeilingReference { get; set; }

        public int RebateDistance { get; set; }

        public int InteriorStrength { get; set; }

        public int InteriorTop { get; set; }

        public int InteriorBottom { get; set; }

        public int InteriorLeft { get; set; }

        public int InteriorRight { get; set; }

        public int ExteriorStrength { get; set; }

        public int ExteriorTop { get; set; }

        public int ExteriorBottom { get; set; }

        public int ExteriorLeft { get; set; }

        public int ExteriorRight { get; set; }

        /// <summary>
        /// The Available flags sit beside their values. The tilt, depth and height values keep
        /// whatever was stored even when the flag is false, because nothing here clears them.
        /// </summary>
        public bool SillLedgeAvailable { get; set; }

        public int SillLedgeTilt { get; set; }

        public int SillLedgeDepth { get; set; }

        public bool SillProfileAvailable { get; set; }

        public int SillProfileDepth { get; set; }

        public int SillProfileHeight { get; set; }

        /// <summary>
        /// The values are independent of each other, so the order of the assignments does not
        /// matter.
        /// </summary>
        public void ApplyFrom(WallSectionTemplateSettings fromSettings)
        {
            _ = fromSettings ?? throw new ArgumentNullException(nameof(fromSettings));

            OverallStrength = fromSettings.OverallStrength;
            WallSplit = fromSettings.WallSplit;
            UseExteriorReference = fromSettings.UseExteriorReference;
            UseFloorReference = fromSettings.UseFloorReference;
            UseCeilingReference = fromSettings.UseCeilingReference;
            RebateDistance = fromSettings.RebateDistance;
            InteriorStrength = fromSettings.InteriorStrength;
            InteriorTop = fromSettings.InteriorTop;
            InteriorBottom = fromSettings.InteriorBottom;
            InteriorLeft = fromSettings.InteriorLeft;
            InteriorRight = fromSettings.InteriorRight;
            ExteriorStrength = fromSettings.ExteriorStrength;
            ExteriorTop = fromSettings.ExteriorTop;
            ExteriorBottom = fromSettings.ExteriorBottom;
            ExteriorLeft = fromSettings.ExteriorLeft;
            ExteriorRight = fromSettings.ExteriorRight;
            SillLedgeAvailable = fromSettings.SillLedgeAvailable;
            SillLedgeTilt = fromSettings.SillLedgeTilt;
            SillLedgeDepth = fromSettings.SillLedgeDepth;
            SillProfileAvailable = fromSettings.SillProfileAvailable;
            SillProfileDepth = fromSettings.SillProfileDepth;
            SillProfileHeight = fromSettings.SillProfileHeight;
        }
    }
}
