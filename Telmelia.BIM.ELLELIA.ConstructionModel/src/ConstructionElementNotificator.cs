/*
 * Collects grid arguments from subscribed elements while a transaction is pending, and on
 * OnCompleted turns each one into a ConstructionArgument sent through the transaction handler,
 * then empties the buffer. OnNext and OnCompleted both require a pending transaction. The buffer
 * is a HashSet, so an argument reported twice is forwarded once by GridArgument equality, and its
 * order is not guaranteed to follow arrival.
 */
using System;
using System.Collections.Generic;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Transaction;

namespace Telmelia.BIM.ELLELIA.ConstructionModel
{
    public sealed class ConstructionElementNotificator : IObserver<GridArgument>
    {
        private readonly TransactionHandler<ConstructionArgument> _transactionHandler;
        private readonly HashSet<GridArgument> _arguments = new HashSet<GridArgument>();

        public ConstructionElementNotificator(TransactionHandler<ConstructionArgument> transactionHandler)
        {
            _transactionHandler = transactionHandler ?? throw new ArgumentNullException(nameof(transactionHandler));
        }

        public void OnNext(GridArgument value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));

            _transactionHandler.RequirePending();
            _arguments.Add(value);
        }

        /// <summary>
        /// The reported exception is thrown into the caller of OnError instead of being buffered.
        /// </summary>
        public void OnError(Exception error) => throw error;

        public void OnCompleted()
        {
            _transactionHandler.RequirePending();

            foreach (var item in _arguments)
            {
                _transactionHandler.Notify(CreateConstructionArgument(item));
            }

            // Clearing only after the loop means a failed conversion leaves the whole buffer in
            // place, including arguments already notified.
            _arguments.Clear();
        }

        /// <summary>
        /// Maps AddedChild, RemovedChild and ChangedPayload to AddedElement, RemovedElement and
        /// ChangedElement, keeping the affected element, and any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static ConstructionArgument CreateConstructionArgument(GridArgument argument)
        {
            switch (argument.Notification)
            {
                case GridNotification.AddedChild:
                    return new ConstructionArgument(ConstructionNotification.AddedElement, argument.Affected);

                case GridNotification.RemovedChild:
                    return new ConstructionArgument(ConstructionNotification.RemovedElement, argument.Affected);

                case GridNotification.ChangedPayload:
                    return new ConstructionArgument(ConstructionNotification.ChangedElement, argument.Affected);
                default:
                    throw new ArgumentOutOfRangeException(nameof(argument.Notification), argument.Notification, null);
            }
        }
    }
}
