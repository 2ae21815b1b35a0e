/*
 * Immutable record with value equality, bundling section, mirroring, loop counter, item and grid
 * position.
 */
using System;
using System.Drawing;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection;

/// <summary>
/// Success defaults to false unless a caller passes true.
/// </summary>
public sealed record PreselectionLoggerArgument(int SectionId, bool IsInstanceMirrored, int LoopListCounter, Guid ItemGuid, Point ArrayPosition, bool Success = false);
