/*
 * Turns embedded bitmap resources into WPF ImageSource values. There is one method per icon, and
 * warning icons are chosen by severity.
 */
#nullable enable

using System;
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Telmelia.BIM.Revit.Core;
using Telmelia.BIM.Revit.Dialogs.Properties;
using Telmelia.BIM.Shared.Windows;

namespace Telmelia.BIM.Revit.Dialogs.Shared;

public static class ImageHelper
{
	public static ImageSource CreateElevationImage()
	{
		return Resources.CreateElevation_32.AsImageSource();
	}

	public static ImageSource AssignElevationImage()
	{
		return Resources.AssignElevation_32.AsImageSource();
	}

	public static ImageSource DisconnectElevationImage()
	{
		return Resources.DisconnectElevation_32.AsImageSource();
	}

	public static ImageSource RemoveFamilyInstanceImage()
	{
		return Resources.RemoveFamilyInstance_32.AsImageSource();
	}

	/// <summary>
	/// Pass, Minor and Major map to the green, yellow and red icons; any other value throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public static ImageSource WarningImage(ResponseSeverity severity)
	{
		return severity switch
		{
			ResponseSeverity.Pass => Resources.WarningGreen_32.AsImageSource(),
			ResponseSeverity.Minor => Resources.WarningYellow_32.AsImageSource(),
			ResponseSeverity.Major => Resources.WarningRed_32.AsImageSource(),
			_ => throw new ArgumentOutOfRangeException(nameof(severity), severity, null)
		};
	}

	/// <summary>
	/// Disposes the bitmap after conversion. This relies on each generated Resources property
	/// returning a new Bitmap, so every call converts a fresh copy.
	/// </summary>
	private static ImageSource AsImageSource(this Bitmap bitmap)
	{
		using (bitmap)
		{
			return BitmapSourceFactory.Create(bitmap);
		}
	}
}
