using System;
using Telmelia.BIM.Shared.Algorithms;

namespace Telmelia.BIM.ELLELIA.Database.Model;

/// <summary>
/// Combines a <see cref="Suite"/> and a <see cref="ParameterGroup"/> for comparison.
/// </summary>
public sealed class SystemContainer : IEquatable<SystemContainer>
{
    /// <summary>
    /// Gets a suite.
    /// </summary>
    public DataAccessorContainerItem<Suite> Suite { get; }

    /// <summary>
    /// Gets a group.
    /// </summary>
    public DataAccessorContainerItem<ParameterGroup> Group { get; }
    /// <summary>
    /// Initializes a new instance of the <see cref="SystemContainer"/> class.
    /// </summary>
    /// <param name="suite">The suite.</param>
    /// <param name="group">The group.</param>
    /// <exception cref="ArgumentNullException">group</exception>
    /// <exception cref="ArgumentException">The SystemContainer items does not have the same origin.</exception>
    public SystemContainer(DataAccessorContainerItem<Suite> suite, DataAccessorContainerItem<ParameterGroup> group)
    {
        // Both items are required before their origins can be compared.
        Suite = suite ?? throw new ArgumentNullException(nameof(suite));
        Group = group ?? throw new ArgumentNullException(nameof(group));
        // Suite and group must come from the same container. Otherwise the combined identifiers
        // used for equality would mix two sources.
        if (suite.DataAccessorContainer.UniqueIdentifier != group.DataAccessorContainer.UniqueIdentifier)
        {
            throw new ArgumentException("The SystemContainer items does not have the same origin.");
        }
    }

    /// <summary>
    /// Defines whether the given <see cref="SystemContainer"/> has the equal <see cref="Suite"/>.
    /// </summary>
    /// <param name="systemContainer">The system container.</param>
    /// <returns><c>true</c> when they are equal, otherwise <c>false</c>.</returns>
    public bool EqualsSuite(SystemContainer? systemContainer)
    {
        // Comparison goes through the combined identifier, so two separately loaded containers
        // holding the same suite are equal. A null argument compares against null and yields
        // false.
        return Suite.CombinedIdentifier.Equals(systemContainer?.Suite.CombinedIdentifier);
    }

    /// <summary>
    /// Defines whether the given <see cref="SystemContainer"/> has the equal <see cref="Group"/>.
    /// </summary>
    /// <param name="systemContainer">The system container.</param>
    /// <returns><c>true</c> when they are equal, otherwise <c>false</c>.</returns>
    public bool EqualsGroup(SystemContainer? systemContainer)
    {
        return Group.CombinedIdentifier.Equals(systemContainer?.Group.CombinedIdentifier);
    }

    /// <inheritdoc />
    public bool Equals(SystemContainer? other)
    {
        if (other is null)
        {
            return false;
        }

        // Optimization for a common success case.
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // Both the suite and the group must match. EqualsSuite or EqualsGroup alone is a weaker
        // test.
        return EqualsSuite(other) && EqualsGroup(other);
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Optimization for a common success case.
        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        // Any object that is not a SystemContainer, including null, is unequal.
        return obj is SystemContainer other && Equals(other);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // The hash is built from the two items, while equality uses their combined identifiers.
        // The item types must hash consistently with those identifiers for dictionary use.
        return HashCodeHelper.Generate(Suite, Group);
    }
}
