/*
 * Records one changed field as its axis index with the values before and after. The flags tell
 * which of the two numbers changed, and equality covers all three members.
 */
using System;
using JetBrains.Annotations;
using Telmelia.BIM.Shared.Algorithms;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Fields;

[PublicAPI]
public readonly struct UpdatedField(int index, Field previous, Field updated) : IEquatable<UpdatedField>
{
    public int Index { get; } = index;
    public Field Previous { get; } = previous;
    public Field Updated { get; } = updated;

    /// <summary>
    /// For entries from FieldAxis.UpdateFields at least one of these flags is true, since unchanged
    /// fields are skipped there.
    /// </summary>
    public bool ChangedDistance => Previous.Distance != Updated.Distance;
    public bool ChangedConstraint => Previous.Constraint != Updated.Constraint;

    public bool Equals(UpdatedField other)
    {
        return Index == other.Index && Previous.Equals(other.Previous) && Updated.Equals(other.Updated);
    }

    public override bool Equals(object obj)
    {
        return obj is UpdatedField other && Equals(other);
    }

    public override int GetHashCode()
    {
        return HashCodeHelper.Generate(Index, Previous, Updated);
    }
}
