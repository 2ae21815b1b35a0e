/*
 * Wall settings that GetWallInformation copies one to one: overall strength, a split flag, three
 * reference flags, the rebate distance, and a strength plus four side values each for interior and
 * exterior.
 */
namespace Telmelia.BIM.ELLELIA.ConstructionModel.Serialization.Models
{
    public sealed class WallInformationModel
    {
        /// <summary>
        /// A property added here also needs a matching assignment in
        /// ConstructionSerializer.GetWallInformation, which sets each property by name.
        /// </summary>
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
    }
}
