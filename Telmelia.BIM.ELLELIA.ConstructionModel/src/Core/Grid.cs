/*
 * Keeps a set of grid elements and a payload, and reports each change to subscribers as a
 * GridArgument naming the grid as sender, the affected element and the reason. Add, Remove, Clear
 * and SetPayload update state first, then push OnNext for each affected element and one
 * OnCompleted through the shared observer manager. Identity rests on a Guid made at construction,
 * and equality and hashing both use it. GetNodes and GetElements read the live element set lazily.
 */
using System.Drawing;
using Telmelia.BIM.Shared.Observable;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Core;

/// <summary>
/// Represents an argument for grid events.
/// </summary>
public sealed class GridArgument
{
    /// <summary>
    /// Constructs an instance of <see cref="GridArgument"/>.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="affected">The affected grid element.</param>
    /// <param name="notification">The notification reason.</param>
    /// <exception cref="ArgumentNullException">Thrown if <paramref name="sender"/> or <paramref name="affected"/> is <see langword="null"/>.</exception>
    public GridArgument(IReadableGridElement sender, IReadableGridElement affected, GridNotification notification)
    {
        Sender = sender ?? throw new ArgumentNullException(nameof(sender));
        Affected = affected ?? throw new ArgumentNullException(nameof(affected));
        Notification = notification;
    }

    /// <summary>
    /// Gets the sender of the event.
    /// </summary>
    public IReadableGridElement Sender { get; }

    /// <summary>
    /// Gets the affected grid element.
    /// </summary>
    public IReadableGridElement Affected { get; }

    /// <summary>
    /// Gets the notification reason.
    /// </summary>
    public GridNotification Notification { get; }
}

/// <summary>
/// Represents a geomatric grid.
/// </summary>
public sealed class Grid : IWritableGrid
{
    private readonly HashSet<GridElement> _elements = new();
    private readonly ObserverManager<GridArgument> _observer = new();
    private IGridPayload? _payload;
    
    /// <inheritdoc />
    public Guid UniqueIdentifier { get; } = Guid.NewGuid();

    /// <inheritdoc />
    public IGridPayload? GetPayload()
    {
        return _payload;
    }

    /// <inheritdoc />
    public void SetPayload(IGridPayload? value)
    {
        _payload = value;
        // The payload is stored before notifying, so an observer that calls GetPayload during
        // OnNext sees the new value.
        _observer.OnNext(new GridArgument(this, this, GridNotification.ChangedPayload));
        _observer.OnCompleted();
    }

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

        // Static object.Equals compares the boxed Guids by value, and the type check keeps a grid
        // from equalling an element of another type that carries the same identifier.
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
    public IEnumerable<Point> GetNodes()
    {
        // A node shared by several elements is yielded once for each of them.
        foreach (var element in Elements)
        {
            foreach (var node in element.GetNodes())
            {
                yield return node;
            }
        }
    }

    /// <inheritdoc />
    public IReadOnlyCollection<IReadableGridElement> Elements => _elements;

    /// <inheritdoc />
    public bool ContainsElement(IReadableGridElement element)
    {
        if (element == null)
        {
            throw new ArgumentNullException(nameof(element));
        }

        return _elements.Contains(element);
    }

    /// <inheritdoc />
    public IEnumerable<IReadableGridElement> GetElements(params Point[] nodes)
    {
        if (nodes == null)
        {
            throw new ArgumentNullException(nameof(nodes));
        }

        // An element matches when every requested node is among its own nodes. For example, nodes
        // (0,0) and (1,0) match the edge between them and any surface whose edges include both.
        // With no nodes passed, Except yields nothing and every element matches.
        return Elements.Where(element => !nodes.Except(element.GetNodes()).Any());
    }

    /// <inheritdoc />
    public void Add(GridElement element)
    {
        if (element == null)
        {
            throw new ArgumentNullException(nameof(element));
        }
        
        // Elements hash by identifier, so adding the same element again leaves the set unchanged,
        // yet AddedChild is still sent.
        _elements.Add(element);
        _observer.OnNext(new GridArgument(this, element, GridNotification.AddedChild));
        _observer.OnCompleted();
    }

    /// <inheritdoc />
    public void Remove(GridElement element)
    {
        if (element == null)
        {
            throw new ArgumentNullException(nameof(element));
        }
        
        // Removing an element that is not in the set changes nothing but still sends RemovedChild.
        _elements.Remove(element);
        _observer.OnNext(new GridArgument(this, element, GridNotification.RemovedChild));
        _observer.OnCompleted();
    }

    /// <inheritdoc />
    public void Clear()
    {
        // The copy is taken before clearing so each removed element can still be reported;
        // observers hear of it once the set is already empty.
        var elements = _elements.ToList();
        _elements.Clear();

        // An empty grid sends no notification at all, not even OnCompleted.
        if (elements.Count == 0)
        {
            return;
        }

        foreach (var element in elements)
        {
            _observer.OnNext(new GridArgument(this, element, GridNotification.RemovedChild));
        }
        _observer.OnCompleted();
    }

    /// <inheritdoc />
    public override string ToString()
    {
        return UniqueIdentifier.ToString("B");
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        return UniqueIdentifier.GetHashCode();
    }

    /// <inheritdoc />
    public IDisposable Subscribe(IObserver<GridArgument> observer)
    {
        return _observer.Subscribe(observer);
    }
}
