/*
 * Base for grid elements: it gives each instance a fresh Guid identifier, an optional payload and
 * its own observer manager, while subclasses supply their nodes through GetNodes. SetPayload
 * stores the value, then sends a ChangedPayload argument with the element as both sender and
 * affected, followed by OnCompleted. Equality and hashing depend only on the runtime type and the
 * identifier, which is what lets Grid hold elements in a hash set.
 */
using System.Drawing;
using Telmelia.BIM.Shared.Observable;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Core;

/// <summary>
/// Provides a basic grid element.
/// </summary>
public abstract class GridElement : IWritableGridElement, IReadOnlyGridElement
{
    private readonly ObserverManager<GridArgument> _observer = new();
    private IGridPayload? _payload;
    
    /// <inheritdoc />
    public Guid UniqueIdentifier { get; } = Guid.NewGuid();

    /// <inheritdoc />
    public abstract IEnumerable<Point> GetNodes();

    /// <inheritdoc />
    public IGridPayload? GetPayload()
    {
        return _payload;
    }

    /// <inheritdoc />
    public void SetPayload(IGridPayload? value)
    {
        _payload = value;
        _observer.OnNext(new GridArgument(this, this, GridNotification.ChangedPayload));
        _observer.OnCompleted();
    }

    /// <inheritdoc />
    IGridPayload IReadOnlyGridElement.Payload => _payload!;

    /// <inheritdoc />
    bool IEquatable<IReadOnlyGridElement>.Equals(IReadOnlyGridElement? other) => other is IReadableGridElement element && Equals(element);

    /// <inheritdoc />
    public bool Equals(IReadableGridElement? other)
    {
        if (other == null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // Matching identifiers alone are not enough: an Edge and a Surface never compare equal,
        // because their runtime types must also agree.
        return GetType() == other.GetType() && Equals(UniqueIdentifier, other.UniqueIdentifier);
    }

    /// <inheritdoc />
    public override bool Equals(object? other)
    {
        if (other == null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        return other is IReadableGridElement gridCell && Equals(gridCell);
    }

    /// <inheritdoc />
    public override string ToString()
    {
        return UniqueIdentifier.ToString("B");
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // The hash comes from the identifier alone, consistent with Equals.
        return UniqueIdentifier.GetHashCode();
    }

    /// <inheritdoc />
    public IDisposable Subscribe(IObserver<GridArgument> observer)
    {
        return _observer.Subscribe(observer);
    }
}
