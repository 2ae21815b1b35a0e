/*
 * Flags for a cross-section update: rebuild, zoom, or both combined.
 */
using System;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Enums
{
	[Flags]
	public enum CrossSectionArgumentType
	{
		None = 0,
		Rebuild = 1,
		Zoom = 2,
		RebuildAndZoom = Rebuild | Zoom
	}
}
