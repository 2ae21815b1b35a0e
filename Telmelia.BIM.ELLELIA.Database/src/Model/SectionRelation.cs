/*
 * Links a section id to two flags, one for each section side, stored without checks.
 */
namespace Telmelia.BIM.ELLELIA.Database.Model;

public sealed class SectionRelation
{
    public int SectionId { get; }
    public bool Side1 { get; }
    public bool Side2 { get; }

    public SectionRelation(int sectionId, bool side1, bool side2)
    {
        SectionId = sectionId;
        Side1 = side1;
        Side2 = side2;
    }
}
