/*
 * Section reference of an edge: the section id and whether the instance is mirrored.
 */
namespace Telmelia.BIM.ELLELIA.ConstructionModel.Serialization.Models
{
    public sealed class SectionModel
    {
        public int Id { get; set; } = -1;
        public bool InstanceMirrored { get; set; } = false;
    }
}
