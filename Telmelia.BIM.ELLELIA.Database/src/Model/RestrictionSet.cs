/*
 * Holds the width and height limits for one sash type and subtype within a restriction set. Id and
 * RestrictionSetId are stored as separate values. All limits are floats kept exactly as passed,
 * with no comparison between minimum and maximum.
 */
namespace Telmelia.BIM.ELLELIA.Database.Model;

public sealed class RestrictionSet : IDatabaseItem
{
    public int Id { get; }
    public int RestrictionSetId { get; }

    public DatabaseSashType SashType { get; }
    public SashType SubType { get; }

    public float MinimumWidth { get; }
    public float MaximumWidth { get; }

    public float MinimumHeight { get; }
    public float MaximumHeight { get; }

    public RestrictionSet(
        int id,
        int restrictionSetId,
        DatabaseSashType sashType,
        SashType subType,
        float minimumWidth,
        float maximumWidth,
        float minimumHeight,
        float maximumHeight)
    {
        Id = id;
        RestrictionSetId = restrictionSetId;
        this.SashType = sashType;
        SubType = subType;
        MinimumWidth = minimumWidth;
        MaximumWidth = maximumWidth;
        MinimumHeight = minimumHeight;
        MaximumHeight = maximumHeight;
    }
}
