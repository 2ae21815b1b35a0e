/*
 * Keeps the elements of a construction under one root grid and subscribes each element to a shared
 * notificator, so grid changes reach listeners as construction notifications through the
 * transaction handler. Add, Remove and Clear each require a pending transaction, open a scoped
 * one, update both the subscription map and the root grid, then commit. Size is built over the
 * same handler, root grid and field provider, and NewConstruction resets it before setting a new
 * length.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Transaction;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.ConstructionModel
{
    public sealed class Construction
    {
        /// <summary>
        /// Maps each tracked element, the root grid included, to the subscription handle that
        /// Remove and Clear dispose, so Elements also lists the root grid.
        /// </summary>
        private readonly Dictionary<IReadableGridElement, IDisposable> _elements = new Dictionary<IReadableGridElement, IDisposable>();
        private readonly FieldProvider _fieldProvider = new FieldProvider(100);
        private readonly ConstructionElementNotificator _elementNotificator;
        private readonly Grid _rootGrid = new Grid();

        public Construction()
        {
            // The notificator needs the handler before the root grid can subscribe to it, and Size
            // is created only after that subscription exists.
            _elementNotificator = new ConstructionElementNotificator(TransactionHandler);
            _elements.Add(_rootGrid, _rootGrid.Subscribe(_elementNotificator));
            Size = new ConstructionSize(TransactionHandler, _rootGrid, _fieldProvider);
        }

        public IReadableGrid RootGrid => _rootGrid;

        public IEnumerable<IReadableGridElement> Elements => _elements.Keys;

        public ConstructionSize Size { get; }

        public ElevationGridPayload ElevationGridPayload
        {
            // The as cast yields null when the root grid holds no payload or a payload of another
            // type.
            get => _rootGrid.GetPayload() as ElevationGridPayload;
            set => _rootGrid.SetPayload(value);
        }

        public ColorSelectionContainer ColorSelection { get; } = new ColorSelectionContainer();

        public TransactionHandler<ConstructionArgument> TransactionHandler { get; } = new TransactionHandler<ConstructionArgument>();

        /// <summary>
        /// Both counts must be at least 1, so (0, 3) throws for fieldsX; only after that check are
        /// constraints removed, fields reset (used ones kept on request) and the length set for the
        /// point (fieldsX, fieldsY).
        /// </summary>
        public void NewConstruction(int fieldsX, int fieldsY, bool keepUsedFields)
        {
            if (fieldsY <= 0)
                throw new ArgumentOutOfRangeException(nameof(fieldsY));
            if (fieldsX <= 0)
                throw new ArgumentOutOfRangeException(nameof(fieldsX));

            TransactionHandler.RequirePending();
            Size.RemoveConstraints();
            Size.ResetFields(keepUsedFields);
            Size.SetLength(new Point(fieldsX, fieldsY), 1000);
        }

        public Edge NewEdge(Point startNode, Point endNode) => Add(new Edge(startNode, endNode));

        public Surface NewInsertion(EdgeContour edges, SashType sashType, Filling filling)
        {
            if (edges == null)
                throw new ArgumentNullException(nameof(edges));
            if (filling == null)
                throw new ArgumentNullException(nameof(filling));

            // The surface is built from the edge contour and carries the filling, the sash type
            // and default color overrides as its payload.
            var element = new Surface(edges);
            element.SetPayload(new InsertionGridPayload(filling, sashType, ColorOverrides.Default));

            return Add(element);
        }

        /// <summary>
        /// Dictionary.Add throws on an element that is already tracked, before the root grid is
        /// touched, and in that case Commit is skipped.
        /// </summary>
        private T Add<T>(T element) where T : GridElement
        {
            TransactionHandler.RequirePending();
            using (TransactionHandler.CreateScoped("Add GridElement"))
            {
                _elements.Add(element, element.Subscribe(_elementNotificator));
                _rootGrid.Add(element);
                TransactionHandler.Commit();
            }
            return element;
        }

        public void Remove(GridElement element)
        {
            if (element == null)
                throw new ArgumentNullException(nameof(element));

            TransactionHandler.RequirePending();
            using (TransactionHandler.CreateScoped("Remove GridElement"))
            {
                // An untracked element has no subscription to dispose, but it is still passed to
                // the root grid's Remove.
                if (_elements.TryGetValue(element, out var disposable))
                    disposable.Dispose();
                _elements.Remove(element);
                _rootGrid.Remove(element);
                TransactionHandler.Commit();
            }
        }

        public void Clear()
        {
            TransactionHandler.RequirePending();
            using (TransactionHandler.CreateScoped("Clear GridElement"))
            {
                // The grid is cleared while its subscription still reports the removals. Disposing
                // also ends the root grid's subscription, so it is subscribed again after clearing.
                // Otherwise later changes would stop raising notifications.
                _rootGrid.Clear();
                _elements.Values.DisposeAll();
                _elements.Clear();
                _elements.Add(_rootGrid, _rootGrid.Subscribe(_elementNotificator));
                TransactionHandler.Commit();
            }
        }
    }
}
