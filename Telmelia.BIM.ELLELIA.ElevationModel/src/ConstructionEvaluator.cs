/*
 * Turns construction change notifications into one summary per batch. OnNext queues each argument.
 * OnCompleted folds the queue into a ConstructionEvaluation of five flags and hands it to
 * ElevationBridge.UpdateElevation. The flags separate distance changes, payload changes, and
 * element additions or removals. The last two are further split by whether the affected element is
 * a grid (root) or not (child).
 */
namespace Telmelia.BIM.ELLELIA.ElevationModel;

using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;

public sealed class ConstructionEvaluation
{
    /// <summary>
    /// Shared instance with every flag set, which makes the receiver rebuild everything.
    /// </summary>
    public static ConstructionEvaluation UpdateEverything { get; } = new(true, true, true, true, true);

    public ConstructionEvaluation(bool updatedDistance, bool updatedRootPayload, bool updatedRootElement, bool updatedChildPayload, bool updatedChildElement)
    {
        UpdatedDistance = updatedDistance;
        UpdatedRootPayload = updatedRootPayload;
        UpdatedRootElement = updatedRootElement;
        UpdatedChildPayload = updatedChildPayload;
        UpdatedChildElement = updatedChildElement;
    }

    public bool UpdatedDistance { get; }

    public bool UpdatedRootPayload { get; }

    public bool UpdatedRootElement { get; }

    public bool UpdatedChildPayload { get; }

    public bool UpdatedChildElement { get; }

    /// <summary>
    /// True when any flag is set; UpdateElevation returns at once when this is false.
    /// </summary>
    public bool Updated => this.UpdatedDistance || this.UpdatedRootPayload || this.UpdatedRootElement || this.UpdatedChildPayload || this.UpdatedChildElement;
}

public sealed class ConstructionEvaluator : IObserver<ConstructionArgument>
{
    private readonly ElevationBridge _elevationBridge;
    /// <summary>
    /// Arguments received since the last OnCompleted. CreateEvaluation drains it, so each batch is
    /// reported only once.
    /// </summary>
    private readonly Queue<ConstructionArgument> _constructionArguments = [];

    public ConstructionEvaluator(ElevationBridge elevationBridge)
    {
        _elevationBridge = elevationBridge ?? throw new ArgumentNullException(nameof(elevationBridge));
    }

    void IObserver<ConstructionArgument>.OnNext(ConstructionArgument value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(nameof(value));
        }

        _constructionArguments.Enqueue(value);
    }

    void IObserver<ConstructionArgument>.OnError(Exception error)
    {
        // Rethrows the reported error to the caller of OnError; queued arguments stay in the
        // queue.
        throw error;
    }

    void IObserver<ConstructionArgument>.OnCompleted()
    {
        // A batch with no notifications triggers no elevation update.
        if (_constructionArguments.Count == 0)
        {
            return;
        }

        ConstructionEvaluation evaluation = this.CreateEvaluation();
        _elevationBridge.UpdateElevation(evaluation);
    }

    private ConstructionEvaluation CreateEvaluation()
    {
        bool updatedDistance = false;
        bool updatedRootPayload = false;
        bool updatedRootElement = false;
        bool updatedChildPayload = false;
        bool updatedChildElement = false;

        // Flags only ever switch on, so the order of the queued arguments does not matter. A
        // notification other than the four handled cases leaves every flag unchanged.
        while (_constructionArguments.Count > 0)
        {
            ConstructionArgument constructionArgument = _constructionArguments.Dequeue();
            switch (constructionArgument.Notification)
            {
                case ConstructionNotification.UpdateForce:
                    updatedDistance = true;
                    break;
                case ConstructionNotification.UpdateValue:
                    // An affected element that is an IReadableGrid counts as root; anything else,
                    // including null, counts as child.
                    if (constructionArgument.AffectedElement is IReadableGrid)
                    {
                        updatedRootPayload = true;
                    }
                    else
                    {
                        updatedChildPayload = true;
                    }
                    break;
                case ConstructionNotification.Add:
                case ConstructionNotification.Remove:
                    if (constructionArgument.AffectedElement is IReadableGrid)
                    {
                        updatedRootElement = true;
                    }
                    else
                    {
                        updatedChildElement = true;
                    }
                    break;
            }
        }

        return new ConstructionEvaluation(updatedDistance, updatedRootPayload, updatedRootElement, updatedChildPayload, updatedChildElement);
    }
}
