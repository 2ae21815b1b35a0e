/*
 * Names a lift-and-slide configuration and lists the ids of the sections it uses.
 */
namespace Telmelia.BIM.ELLELIA.Database.Model;

public sealed class LiftAndSlideConfiguration : IDatabaseItem
{
    /// <inheritdoc />
    public int Id { get; }

    public string Name { get; }
    public IReadOnlyList<int> SectionIds { get; }

    public LiftAndSlideConfiguration(int id, string name, IReadOnlyList<int> sectionIds)
    {
        if (sectionIds == null)
        {
            throw new ArgumentNullException(nameof(sectionIds));
        }

        // At least one section id is required, so an empty list throws. Duplicate ids are not
        // checked.
        if (sectionIds.Count == 0)
        {
            throw new ArgumentException("Value cannot be an empty collection.", nameof(sectionIds));
        }

        Id = id;
        Name = name ?? throw new ArgumentNullException(nameof(name));
        SectionIds = sectionIds;
    }
}
