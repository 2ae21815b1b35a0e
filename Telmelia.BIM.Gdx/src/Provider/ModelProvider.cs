/*
 * Turns graph change events into batches of provider events for display and passes them to
 * priority-ordered subscribers through a background consumer. Between BeginHandleEvent and
 * EndHandleEvent, each OnEvent call adds a level with one step to the current chunk. The step's
 * deferred action finds the displayable payloads the event touches and records add, remove,
 * geometry, transformation and material events into the step's batch, grouped by payload owner.
 * EndHandleEvent queues the chunk, and the consumer runs its levels in order and the steps of each
 * level in parallel, publishing each non-empty batch. All chunks created between two cancellations
 * share one token.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telmelia.BIM.Gdx.Construction.Events;
using Telmelia.BIM.Gdx.Core;
using Telmelia.BIM.Gdx.Core.Dataflow;
using Telmelia.BIM.Gdx.Core.Geometry;
using Telmelia.BIM.Gdx.Core.Observable;
using Telmelia.BIM.Gdx.Diagnostics;
using Telmelia.BIM.Gdx.Graph.Core;
using Telmelia.BIM.Gdx.Graph.Events;
using Telmelia.BIM.Gdx.Graph.Observation;
using Telmelia.BIM.Gdx.Provider.Events;
using Telmelia.BIM.Gdx.Provider.Materials;
using Telmelia.BIM.Gdx.Provider.Strategies.Tesselation;
using Telmelia.BIM.Shared.LogiKal;
using EventArgs = Telmelia.BIM.Gdx.Graph.Events.GraphEventArgs;
#pragma warning disable CS8618

namespace Telmelia.BIM.Gdx.Provider;
public sealed class ModelProvider : GraphObserver, IGdxObservable<ProviderEventBatch, int>
{
    /// <summary>
    /// Subscribers are notified in ascending priority order. With subscriptions at priorities 10
    /// and 0, the handlers at 0 receive each batch first.
    /// </summary>
    private readonly Observable<ProviderEventBatch, int> _observable = new(new GenericComparer<int>((i, i1) => i.CompareTo(i1)));

    private readonly AwaitableQueue<Chunk> _queue                                             = new();
    private readonly Consumer<Chunk>       _consumer;
    /// <summary>
    /// Source of the token that each new chunk captures in BeginHandleEvent.
    /// CancelPendingOperations cancels it and swaps in a fresh one, so only chunks created before
    /// the swap see the cancellation.
    /// </summary>
    private          CancellationTokenSource _chunkKiller = new();
    /// <summary>
    /// Number of chunks currently inside Chunk.Execute, raised and lowered there. WaitForIdleAsnyc
    /// waits for it to reach zero.
    /// </summary>
    private          int                     _chunkExecution;
    /// <summary>
    /// Set only between BeginHandleEvent and EndHandleEvent. OnEvent dereferences it, so events
    /// must arrive within that bracket.
    /// </summary>
    private          Chunk                   _currentChunk;

    public ModelProvider(TesselationStrategy tesselationStrategy, SurfaceResolver surfaceResolver)
    {
        _tesselationStrategy = tesselationStrategy ?? throw new ArgumentNullException(nameof(tesselationStrategy));
        _surfaceResolver     = surfaceResolver     ?? throw new ArgumentNullException(nameof(surfaceResolver));
        NodeLog.Instance.Info("New instance: " + this);
        // The consumer takes chunks from _queue and runs them through ExecuteChunk. Its begin, end
        // and exception callbacks are forwarded to this class's public events.
        _consumer                     =  new Consumer<Chunk>(_queue, ExecuteChunk, 1, TaskScheduler.Default);
        _consumer.OnBeginProcessData  += HandleBeginProcessData;
        _consumer.OnEndProcessData    += HandleEndProcessData;
        _consumer.OnConsumerException += HandleConsumerException;
    }

    ~ModelProvider()
    {
        _consumer.Dispose();
        NodeLog.Instance.Info("Finalized instance: " + this);
    }

    public void CancelPendingOperations()
    {
        // The order matters here: queued or running chunks keep the old, cancelled token and stop
        // at their next check, while chunks created afterwards get the new, uncancelled token.
        _chunkKiller.Cancel();
        _chunkKiller = new CancellationTokenSource();
        NodeLog.Instance.Warning("Critical operation: Pending operations have been canceled.");
    }

    public event Action OnBeginProcessData;
    public event Action OnEndProcessData;
    public event Action OnDataProcessingException;
    public event Action OnBeginProcessChunk;
    public event Action OnEndProcessChunk;
    public event Action OnBeginProcessLevel;
    public event Action OnEndProcessLevel;
    public event Action OnBeginProcessStep;
    public event Action OnEndProcessStep;

    public Task WaitForIdleAsnyc()
    {
        NodeLog.Instance.Info($"Waiting for idle state in: {this}");
        // Polls on a pool thread until the consumer reports nothing pending and no chunk is
        // executing. A chunk still being built between BeginHandleEvent and EndHandleEvent is not
        // counted.
        return Task.Run(() =>
        {
            SpinWait.SpinUntil(() => _consumer.Pending == 0 && _chunkExecution == 0);
        });
    }

    /// <summary>
    /// Only payload nodes whose payload is displayable produce provider events.
    /// </summary>
    private bool FilterNode(Node node) => node is PayloadNode { Payload: Construction.Marker.IDisplayable };

    private IReadOnlyList<Construction.NodePayload> GetAffectedPayloads(EventArgs args)
    {
        // Chooses which node's controller tree is walked: the child for a children change, the
        // affected node for a node event, and the owning node for a payload event. The case order
        // matters, so arguments that are also a children change take the child route. Any other
        // argument type throws NotSupportedException out of the step's action.
        switch(args.Arguments)
        {
            case IChildrenChangeMarker marker:
                return marker.Child.Controller.Tree.Where(FilterNode).OfType<PayloadNode>().Select(x => x.Payload).ToList();

            case Graph.Events.EventArgs.NodeEventArguments nodeArguments:
                return nodeArguments.Affected.Controller.Tree.Where(FilterNode).OfType<PayloadNode>().Select(x => x.Payload).ToList();

            case Graph.Events.EventArgs.PayloadEventArguments payloadArguments:
                return payloadArguments.Affected.Owner.Controller.Tree.Where(FilterNode).OfType<PayloadNode>().Select(x => x.Payload).ToList();

            default:
                throw new NotSupportedException(args.Arguments.ToString());
        }
    }

    protected override void BeginHandleEvent(Node sender)
    {
        base.BeginHandleEvent(sender);
        // The chunk captures the token that is current at the start of handling, so a later
        // cancellation still reaches it.
        _currentChunk = new Chunk(this, _chunkKiller.Token);
    }

    protected override void EndHandleEvent(Node sender)
    {
        // Blocks the event thread until the chunk is queued. Clearing the field afterwards makes
        // an event outside a begin/end bracket fail instead of landing in a chunk that was already
        // handed off.
        _queue.EnqueueAsync(_currentChunk).Wait();
        _currentChunk = null;
        base.EndHandleEvent(sender);
    }

    private void Notify(ProviderEventBatch args) => _observable.Notify(args);

    private void InterpretEvent(EventArgs args, Construction.NodePayload payload, Step step)
    {
        if(args is null)
            throw new ArgumentNullException(nameof(args));

        if(payload is null)
            throw new ArgumentNullException(nameof(payload));

        try
        {
            NodeLog.Instance.Debug($"Interpreting event {args} for {payload}");
            // The first matching case wins, so the case order decides argument types that match
            // more than one case. A generic update records a remove followed by a full add in the
            // same owner group. Among children changes, only RemoveNodeEvent records anything, and
            // argument types with no matching case record nothing.
            switch(args.Arguments)
            {
                case GenericUpdateNodeEvent:
                    Remove(payload, step);
                    Add(payload, step);
                    break;
                case TransformationChangedEvent:
                    UpdateTransformation(payload, step);
                    break;
                case IGeometryChangeMarker:
                    UpdateGeometry(payload, step);
                    break;
                case CoatingChangedEvent:
                    UpdateMaterial(payload, step);
                    break;
                case AddNodeEvent:
                    Add(payload, step);
                    break;
                case IChildrenChangeMarker:
                    if(args.Arguments is RemoveNodeEvent)
                        Remove(payload, step);
                    break;
            }
        }
        catch(Exception e)
        {
            // After logging, the exception is rethrown, so the step's task faults and Task.WaitAll
            // in Level.Execute raises it wrapped in an AggregateException.
            NodeLog.Instance.Error("InterpretEvent(...) threw an exception:", e);
            throw;
        }
    }

    protected override void OnEvent(EventArgs args)
    {
        // Each event becomes its own level holding one step, so the events of a chunk are
        // published in arrival order, one level after another. The payload lookup is deferred into
        // the step and runs when the chunk executes, reading the graph as it is at that time.
        Level level = _currentChunk.Add();
        Step  step  = level.Add();
        step.Enqueue(_ =>
        {
            foreach(Construction.NodePayload payload in GetAffectedPayloads(args))
                InterpretEvent(args, payload, step);
        });
    }

    private void Add(Construction.NodePayload payload, Step step)
    {
        // Records the add marker first, then the geometry, transformation and material events, all
        // in the group of the payload's owner, so a receiver sees the add before its data.
        NodeLog.Instance.Debug($"Add call in {this} for {payload}");
        step.Batch.GetOrAddGroup(payload.Owner).Events.Add(new ProviderAddEvent());
        UpdateGeometry(payload, step);
        UpdateTransformation(payload, step);
        UpdateMaterial(payload, step);
    }

    private void Remove(Construction.NodePayload payload, Step step)
    {
        NodeLog.Instance.Debug($"Remove call in {this} for {payload}");
        step.Batch.GetOrAddGroup(payload.Owner).Events.Add(new ProviderRemoveEvent());
    }

    private void UpdateTransformation(Construction.NodePayload payload, Step step)
    {
        NodeLog.Instance.Debug($"{nameof(UpdateTransformation)} call in {this} for {payload}");
        ProviderUpdateTransformationEvent transformationEvent =
            new(new Geometry.WorldGeometryTransformation(payload.WorldMatrix));
        step.Batch.GetOrAddGroup(payload.Owner).Events.Add(transformationEvent);
    }

    private readonly TesselationStrategy _tesselationStrategy;
    private readonly SurfaceResolver     _surfaceResolver;

    private void UpdateGeometry(Construction.NodePayload payload, Step step)
    {
        NodeLog.Instance.Debug($"UpdateGeometry call in {this} for {payload}");

        // The group is created even when no event follows, for example for a triangulatable
        // payload without LoDs. Level.Execute publishes a batch only if some group in it has
        // events.
        ProviderEventGroup eventGroup = step.Batch.GetOrAddGroup(payload.Owner);

        // A payload that is neither triangulatable nor an insertion symbol gets no geometry event.
        // The triangulatable case is tested first.
        switch(payload)
        {
            case Construction.Marker.ITriangulateable:
            {
                // The first LoD is tessellated into the current batch. Every further LoD follows it
                // in the same group, so coarse geometry precedes finer detail.
                LogiKalSimplificationLevel[] supportedLoDs = _tesselationStrategy.GetLods(payload).ToArray();

                if(supportedLoDs.Any() is false)
                    return;

                LogiKalSimplificationLevel firstLod = supportedLoDs[0];

                eventGroup = step.Batch.GetOrAddGroup(payload.Owner);
                Tesselate(payload, firstLod, eventGroup);

                foreach(LogiKalSimplificationLevel detailingLod in supportedLoDs.Skip(1))
                    Tesselate(payload, detailingLod, eventGroup);
                break;
            }
            case Construction.InsertionSymbol insertionSymbol:
            {
                // The task's Result is read synchronously, so the step's thread blocks until the
                // curves are built.
                var modelParts = new Tasks.ProviderCreateCurvesTask(insertionSymbol).ExecuteAsync();
                eventGroup.Events.Add(new ProviderUpdateModelEvent(
                    new Geometry.ProvidedModel
                    {
                        Parts = { modelParts.Result }
                    }));
                break;
            }
        }
    }

    private void UpdateMaterial(Construction.NodePayload payload, Step step)
    {
        NodeLog.Instance.Debug($"UpdateMaterial call in {this} for {payload}");
        ProviderEventGroup                eventGroup = step.Batch.GetOrAddGroup(payload.Owner);
        // The surface is resolved synchronously and stored as one material event per call.
        Tasks.ProviderCreateSurfaceTask task       = new(payload, _surfaceResolver);
        eventGroup.Events.Add(new ProviderUpdateMaterialEvent(task.Execute()));
    }

    private void Tesselate(Construction.NodePayload payload, LogiKalSimplificationLevel lod,
                           ProviderEventGroup eventGroup)
    {
        // The strategy can skip LoDs it does not support, so a payload may get fewer model events
        // than the number of LoDs that GetLods returned.
        if(_tesselationStrategy.Supports(payload, lod) is false)
            return;
        PayloadTessellation result =
            _tesselationStrategy.Get(payload, lod).Tesselate(payload, lod);
        NodeLog.Instance.Debug($"End tessellation of {payload} in LoD: {lod}. Result: {result}.");
        Geometry.ProvidedModel model = new();
        foreach(PayloadTessellationPart part in result.Parts)
        {
            // Each part becomes a mesh container tagged with the LoD cast to int. One model event
            // holds all parts of one LoD.
            GeometryContainer container = new(new MeshGeometry(part.Geometry), (int) lod);
            model.Parts.Add(new Geometry.GeometryModelPart(container, part.Tag));
        }

        eventGroup.Events.Add(new ProviderUpdateModelEvent(model));
    }

    public ObservationContract<ProviderEventBatch, int> Subscribe(IGdxObserver<ProviderEventBatch> voidObserver, int priority) =>
        _observable.Subscribe(voidObserver, priority);

    /// <summary>
    /// Each step batch with events is passed to Notify from the step's pool task.
    /// </summary>
    private void ExecuteChunk(ref Chunk data) => data.Execute(Notify);

    private void HandleBeginProcessData(Consumer<Chunk>         sender,
                              ref Chunk     data) =>
        OnBeginProcessData?.Invoke();

    private void HandleEndProcessData(Consumer<Chunk>         sender,
                            ref Chunk       data) =>
        OnEndProcessData?.Invoke();
    private void HandleConsumerException(Consumer<Chunk>         sender,
                              ref Chunk     data,
                              Exception exception) =>
        OnDataProcessingException?.Invoke();

    /// <summary>
    /// Holds the levels of one handling bracket in a first-in, first-out queue. Execute drains them
    /// in order and checks the token before each level. On cancellation, OperationCanceledException
    /// escapes, OnEndProcessChunk is not raised and the remaining levels stay queued, while the
    /// finally block still lowers the running-chunk count so WaitForIdleAsnyc can finish.
    /// </summary>
    private class Chunk
    {
        private readonly ConcurrentQueue<Level> _levels = new();

        private readonly CancellationToken _cancelToken;

        public Chunk(ModelProvider owner, CancellationToken cancelToken)
        {
            Owner        = owner ?? throw new ArgumentNullException(nameof(owner));
            _cancelToken = cancelToken;
        }

        public ModelProvider Owner { get; }

        public Level Add()
        {
            Level result = new(this, _cancelToken);
            _levels.Enqueue(result);
            return result;
        }

        public Level Last() => _levels.Last();

        public void Execute(Action<ProviderEventBatch> consumer)
        {
            if(consumer is null)
                throw new ArgumentNullException(nameof(consumer));

            NodeLog.Instance.Debug($"Begin chunk execution | Levels: {_levels.Count}");
            Owner._chunkExecution++;
            try
            {
                Owner.OnBeginProcessChunk?.Invoke();
                while(_levels.TryDequeue(out Level current))
                {
                    _cancelToken.ThrowIfCancellationRequested();
                    current.Execute(consumer);
                }

                Owner.OnEndProcessChunk?.Invoke();
            }
            finally
            {
                Owner._chunkExecution--;
            }

            NodeLog.Instance.Debug($"End chunk execution | Levels: {_levels.Count}");
        }
    }

    /// <summary>
    /// Execute starts one pool task per step and waits for all of them before raising
    /// OnEndProcessLevel. The steps sit in an unordered bag, so within a level they run and publish
    /// in no fixed order, and the consumer can be called from several threads at once.
    /// </summary>
    private class Level
    {
        private readonly ConcurrentBag<Step>   _steps       = new();
        private readonly CancellationToken _cancelToken;

        public Level(Chunk owner, CancellationToken cancelToken)
        {
            Owner        = owner ?? throw new ArgumentNullException(nameof(owner));
            _cancelToken = cancelToken;
        }

        public Chunk Owner { get; }

        public Step Add()
        {
            Step result = new(this, _cancelToken);
            _steps.Add(result);
            return result;
        }

        public void Execute(Action<ProviderEventBatch> consumer)
        {
            if(consumer is null)
                throw new ArgumentNullException(nameof(consumer));

            NodeLog.Instance.Debug($"Begin level execution | Levels: {_steps.Count}");
            Owner.Owner.OnBeginProcessLevel?.Invoke();
            List<Task> tasks = new();
            while(_steps.TryTake(out Step current))
            {
                Step taskStep = current;
                tasks.Add(Task.Run(() =>
                {
                    _cancelToken.ThrowIfCancellationRequested();
                    taskStep.Execute();
                    if(taskStep.Batch.Groups.Any(x => x.Value.Events.Any()))
                        consumer(taskStep.Batch);
                }));
            }

            Task.WaitAll(tasks.ToArray());

            Owner.Owner.OnEndProcessLevel?.Invoke();
            NodeLog.Instance.Debug($"End level execution | Levels: {_steps.Count}");
        }
    }

    /// <summary>
    /// Runs its queued batch-modifying actions in first-in, first-out order against its own batch.
    /// The token is checked after each action, so a running action finishes before cancellation
    /// stops the step.
    /// </summary>
    private class Step
    {
        private readonly Queue<Action<ProviderEventBatch>> _batchModifyingActions = new();

        private readonly CancellationToken _cancelToken;

        public Step(Level owner, CancellationToken cancelToken)
        {
            if(owner is null)
                throw new ArgumentNullException(nameof(owner));

            // The batch is created for the ModelProvider, reached through the level and its chunk.
            Batch  = new ProviderEventBatch(owner.Owner.Owner);
            Owner  = owner;
            _cancelToken = cancelToken;
        }

        public ProviderEventBatch Batch { get; }
        public Level              Owner { get; }

        public void Enqueue(Action<ProviderEventBatch> action) => _batchModifyingActions.Enqueue(action);

        public void Execute()
        {
            NodeLog.Instance.Debug("Begin step execution");
            Owner.Owner.Owner.OnBeginProcessStep?.Invoke();
            while(_batchModifyingActions.Any())
            {
                _batchModifyingActions.Dequeue()(Batch);
                _cancelToken.ThrowIfCancellationRequested();
            }

            Owner.Owner.Owner.OnEndProcessStep?.Invoke();
            NodeLog.Instance.Debug("End step execution");
        }
    }
}
