using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.Shared.Enums;
using Telmelia.BIM.Shared.Observable;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Telmelia.BIM.ELLELIA.ElevationModel.Status
{
    /// <summary>
    /// <see cref="StatusHandler"/> implements Subject of Observer. This means other objects can call
    /// <see cref="Subscribe"/> to register as an observer. This instance will then callback with the gotten status elements
    /// when another instance calls <see cref="Set"/> to set new status elements.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:Elements should be documented", Justification = "Document later")]
    public sealed class StatusHandler : IObservable<StatusHandlerArguments>
    {
        private readonly ElevationBridge _elevationBridge;
        private readonly ObserverManager<StatusHandlerArguments> _observerManager = new ObserverManager<StatusHandlerArguments>();
        /// <summary>
        /// Holds the status ids per status type, not element references, so Get always resolves
        /// against the current elements in the bridge.
        /// </summary>
        private readonly Dictionary<StatusType, IReadOnlyCollection<Guid>> _statusIds = new Dictionary<StatusType, IReadOnlyCollection<Guid>>();

        public StatusHandler(ElevationBridge elevationBridge)
        {
            _elevationBridge = elevationBridge ?? throw new ArgumentNullException(nameof(elevationBridge));
        }

        /// <summary>
        /// Gets the current elements with the required status.
        /// </summary>
        /// <param name="statusType">Defines what status we require.</param>
        public IReadOnlyCollection<FenestrationElement> Get(StatusType statusType)
        {
            if (!_statusIds.TryGetValue(statusType, out IReadOnlyCollection<Guid>? statusIds))
            {
                return Array.Empty<FenestrationElement>();
            }

            return CollectRelatedElements(statusIds);
        }

        /// <summary>
        /// Sets a new selection of status elements. It uses the <see cref="elements"/> (input) and <see cref="_statusIds"/> (stored)
        /// to find where the element changes with the given status have happened.
        /// </summary>
        /// <param name="elements">The elements to use.</param>
        /// <param name="statusType">Defines what status we need to set.</param>
        /// <returns><see langword="true" /> if status changes has occurred, otherwise <see langword="false" />.</returns>
        public bool Set(IReadOnlyCollection<FenestrationElement> elements, StatusType statusType)
        {
            if (elements == null)
            {
                throw new ArgumentNullException(nameof(elements));
            }

            // Status data is reduced to a set, which drops duplicate ids and ignores order when
            // comparing with the stored set.
            HashSet<Guid> newStatusIds = elements.GetStatusData().ToHashSet();
            if (!_statusIds.TryGetValue(statusType, out IReadOnlyCollection<Guid>? oldStatusIds))
            {
                // Define a new hashset when no previous status is known
                oldStatusIds = new HashSet<Guid>();
            }
            else
            {
                // Return early when no changes
                if (newStatusIds.SetEquals(oldStatusIds))
                {
                    return false;
                }
            }

            // Find the removed and added elements and put them in the observable
            var oldElements = CollectRelatedElements(oldStatusIds);
            var newElements = CollectRelatedElements(newStatusIds);
            // Observers get the previous and new element lists and are notified before the stored
            // ids change, so a Get call inside a callback still sees the old state.
            _observerManager.OnNext(new StatusHandlerArguments(statusType, oldElements, newElements));

            // Set and finish the observable
            _statusIds[statusType] = newStatusIds;
            // OnCompleted follows every change, so observers such as UpdateElementLogger flush
            // once for each Set.
            _observerManager.OnCompleted();
            return true;
        }

        public List<FenestrationElement> CollectRelatedElements(IReadOnlyCollection<FenestrationElement> statusElements)
        {
            if (statusElements == null)
            {
                throw new ArgumentNullException(nameof(statusElements));
            }

            HashSet<Guid> statusIds = statusElements.GetStatusData().ToHashSet();
            return CollectRelatedElements(statusIds);
        }

        /// <summary>
        /// Collects all elements related to the given status IDs. This method filters the fenestration elements
        /// in the <see cref="ElevationBridge"/> based on whether their origin status data matches any of the provided
        /// status IDs.
        /// </summary>
        /// <param name="statusIds">The collection of status IDs to match against the elements.</param>
        /// <returns>A list of elements related to the specified status IDs.</returns>
        public List<FenestrationElement> CollectRelatedElements(IReadOnlyCollection<Guid> statusIds)
        {
            if (statusIds == null)
            {
                throw new ArgumentNullException(nameof(statusIds));
            }

            // Elements are matched on Origin.StatusData, so every element that shares a status id
            // is included, not just those passed in.
            return _elevationBridge.FenestrationElements.Where(element => statusIds.Contains(element.Origin.StatusData)).ToList();
        }

        /// <summary>
        /// Clears all observers.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1003:Symbols should be spaced correctly", Justification = "False positive VS bug, see https://youtrack.jetbrains.com/issue/RSRP-488030")]
        public void Clear()
        {
            // First clear all instances by setting status Normal to an empty set of elements.
            // This causes the update to happen and the observers are notified with an empty
            // new set of elements. They can remove the stored references.
            foreach (StatusType statusType in EnumIterator.IterateAll<StatusType>().Distinct())
            {
                // Types with no ids stored, or an empty set, are skipped so observers only hear
                // about real removals.
                if (!_statusIds.TryGetValue(statusType, out IReadOnlyCollection<Guid>? oldStatusIds) || !(oldStatusIds.Count > 0))
                {
                    continue;
                }

                List<FenestrationElement> oldElements = CollectRelatedElements(oldStatusIds);
                FenestrationElement[] newElements = Array.Empty<FenestrationElement>();
                _observerManager.OnNext(new StatusHandlerArguments(statusType, oldElements, newElements));
            }

            // Clear the status ids and finish the observable.
            _statusIds.Clear();
            // OnCompleted is called even when nothing was notified.
            _observerManager.OnCompleted();
        }

        /// <inheritdoc/>
        public IDisposable Subscribe(IObserver<StatusHandlerArguments> observer)
        {
            if (observer == null)
            {
                throw new ArgumentNullException(nameof(observer));
            }

            return _observerManager.Subscribe(observer);
        }
    }
}
