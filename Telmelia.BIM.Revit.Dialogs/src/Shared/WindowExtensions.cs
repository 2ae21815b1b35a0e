/*
 * Shows a window modally, owned by the native window behind the given handle.
 */
#nullable enable

using System;
using System.Windows;
using System.Windows.Interop;

namespace Telmelia.BIM.Revit.Dialogs.Shared;

public static class WindowExtensions
{
	public static bool ShowDialog(this Window window, nint mainWindowHandle)
	{
		if (window == null)
		{
			throw new ArgumentNullException(nameof(window));
		}

		// The helper is not kept; its Owner setter writes the owner into the window itself.
		new WindowInteropHelper(window)
		{
			Owner = mainWindowHandle
		};

		return window.ShowDialog().GetValueOrDefault();
	}
}
