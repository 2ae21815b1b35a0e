/*
 * Name, comment and description of an elevation, each optional text.
 */
namespace Telmelia.BIM.ELLELIA.ConstructionModel.Serialization.Models
{
    public sealed class ElevationInformationModel
    {
        public string? Name { get; set; }
        public string? Comment { get; set; }
        public string? Description { get; set; }
    }

}
