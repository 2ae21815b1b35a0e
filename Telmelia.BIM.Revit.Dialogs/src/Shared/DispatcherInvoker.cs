/*
 * Runs delegates on the dispatcher of a given WPF object. If that dispatcher is missing or already
 * shutting down, it logs a message and skips the call instead of throwing. SetDispatched and
 * GetDispatched both check through TryGetDispatcher first, and Dispatcher.Invoke blocks until the
 * delegate has run.
 */
#nullable enable

using System;
using System.Windows.Threading;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.Revit.Dialogs.Shared;

public sealed class DispatcherInvoker
{
	private readonly DispatcherObject _dispatcherObject;
	private readonly Logger _logger;

	public DispatcherInvoker(DispatcherObject dispatcherObject, Logger logger)
	{
		_dispatcherObject = dispatcherObject ?? throw new ArgumentNullException(nameof(dispatcherObject));
		_logger = logger ?? throw new ArgumentNullException(nameof(logger));
	}

	public bool TryGetDispatcher(out Dispatcher? dispatcher)
	{
		dispatcher = null;

		if (_dispatcherObject.Dispatcher == null)
		{
			_logger.AddMessage("Dispatcher of _dispatcherObject not available.");
			return false;
		}

		if (_dispatcherObject.Dispatcher.HasShutdownStarted)
		{
			_logger.AddMessage("Unable to use SetDispatched of _dispatcherObject because the dispatcher shutdown has started.");
			return false;
		}

		dispatcher = _dispatcherObject.Dispatcher;
		return true;
	}

	public void SetDispatched(Action action)
	{
		if (action == null)
		{
			throw new ArgumentNullException(nameof(action));
		}

		if (!TryGetDispatcher(out var dispatcher))
		{
			return;
		}

		// The null-forgiving operator holds because TryGetDispatcher returns true only with a
		// non-null dispatcher.
		dispatcher!.Invoke(action);
	}

	public T? GetDispatched<T>(Func<T> function)
	{
		if (function == null)
		{
			throw new ArgumentNullException(nameof(function));
		}

		if (!TryGetDispatcher(out var dispatcher))
		{
			// When skipped, callers get default(T), for example 0 for int, which looks the same as
			// a real result of 0.
			return default;
		}

		return dispatcher!.Invoke<T>(function);
	}
}
