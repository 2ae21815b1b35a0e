/*
 * Keeps one copied item for a construction and turns it into construction commands on paste. Copy
 * stores the item built by the first factory that accepts the selection; CanPaste and Paste ask
 * that item to build a command for the target elements. After each successful Copy or Paste,
 * observers get an argument naming the elements, followed by OnCompleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel.Commands;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.Shared.Observable;
namespace Telmelia.BIM.ELLELIA.ConstructionModel.ClipBoard;

public sealed class ClipBoardHandler : IObservable<ClipBoardArgument>
{
    private readonly Construction _construction;
    /// <summary>
    /// With only this factory registered, copying succeeds only for a single selected surface.
    /// </summary>
    private readonly IReadOnlyCollection<ClipBoardItemFactory> _factories = new ClipBoardItemFactory[] {new InsertionClipBoardItemFactory()};
    private readonly ObserverManager<ClipBoardArgument> _observerManager = new();
    /// <summary>
    /// Null until a successful copy and after Clear; while null, CanPaste and Paste return false.
    /// </summary>
    private ClipBoardItem? _current;

    public ClipBoardHandler(Construction construction)
    {
        _construction = construction ?? throw new ArgumentNullException(nameof(construction));
    }

    public void Clear()
    {
        _current = null;
    }

    public bool CanCopy(IReadOnlyCollection<IReadableGridElement> elements)
    {
        if (elements == null)
            throw new ArgumentNullException(nameof(elements));
        return _factories.Any(item => item.CanCreateFrom(_construction, elements));
    }

    public bool Copy(IReadOnlyCollection<IReadableGridElement> elements)
    {
        if (elements == null)
            throw new ArgumentNullException(nameof(elements));
        var clipBoardItemFactory = _factories.FirstOrDefault(item => item.CanCreateFrom(_construction, elements));
        // When no factory accepts the selection, the previously copied item stays in place.
        if (clipBoardItemFactory == null)
            return false;
        _current = clipBoardItemFactory.CreateFrom(_construction, elements);
        _observerManager.OnNext(new CopyClipBoardArgument(elements));
        _observerManager.OnCompleted();
        return true;
    }

    public bool CanPaste(IReadOnlyCollection<IReadableGridElement> elements)
    {
        if (elements == null)
            throw new ArgumentNullException(nameof(elements));
        if (_current == null)
            return false;
        // A target whose suite contains lift-and-slide refuses any paste, whatever was copied.
        return !_construction.ElevationGridPayload.SystemContainer.Suite.Item.SuiteContent.ContainsLiftAndSlide && _current.CanCreateCommand(_construction, elements);
    }

    public bool Paste(IReadOnlyCollection<IReadableGridElement> elements, out IConstructionCommand? constructionCommand)
    {
        // Set first so the out value is null on every path that does not return true.
        constructionCommand = null;
        if (elements == null)
            throw new ArgumentNullException(nameof(elements));
        if (_current == null)
            return false;
        if (_construction.ElevationGridPayload.SystemContainer.Suite.Item.SuiteContent.ContainsLiftAndSlide || !_current.CanCreateCommand(_construction, elements))
            return false;
        // The command is only built here; the caller decides when to execute it.
        constructionCommand = _current.CreateCommand(_construction, elements);
        _observerManager.OnNext(new PasteClipBoardArgument(elements));
        _observerManager.OnCompleted();
        return true;
    }

    public IDisposable Subscribe(IObserver<ClipBoardArgument> observer)
    {
        return _observerManager.Subscribe(observer);
    }
}
