/*
 * Root object that ConstructionSerializer.Serialize fills and hands to the serializer, with one
 * property per section of the output.
 */
namespace Telmelia.BIM.ELLELIA.ConstructionModel.Serialization.Models
{
    public sealed class ElevationModel
    {
        public ElevationInformationModel ElevationInformation { get; set; }
        public SillInformationModel SillInformation { get; set; }
        public WallInformationModel WallInformation { get; set; }
        public SystemModel Suite { get; set; }
        public FillingModel Filling { get; set; }
        public ColorGroupModel ColorSettings { get; set; }
        public GridModel Grid { get; set; }
    }
}
