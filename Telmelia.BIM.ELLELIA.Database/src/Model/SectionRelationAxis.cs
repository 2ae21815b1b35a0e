/*
 * Immutable holder pairing a section id with two RelationSize values, a plain and a mirrored one,
 * all fixed once by the constructor.
 */
namespace Telmelia.BIM.ELLELIA.Database.Model
{
    public sealed class SectionRelationAxis
    {
        public SectionRelationAxis(int sectionId, RelationSize size, RelationSize sizeMirrored)
        {
            this.SectionId = sectionId;
            this.Size = size;
            this.SizeMirrored = sizeMirrored;
        }

        public int SectionId { get; }

        public RelationSize Size { get; }

        public RelationSize SizeMirrored { get; }
    }
}
