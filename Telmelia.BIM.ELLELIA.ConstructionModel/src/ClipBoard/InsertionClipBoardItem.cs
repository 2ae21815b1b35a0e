/*
 * Holds the insertion settings copied from one surface (sash profile, colour overrides, sash type
 * and filling type) and replays them onto the surfaces of a paste target. A paste works only into
 * a construction with the same suite as the source, and only where the target holds at least one
 * surface; elements that are not surfaces are ignored. The result is a single group command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.ELLELIA.ConstructionModel.Commands;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Extensions;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Model;
namespace Telmelia.BIM.ELLELIA.ConstructionModel.ClipBoard;

public sealed class InsertionClipBoardItem : ClipBoardItem
{
    public InsertionClipBoardItem(DataAccessorContainerItem<Suite> suite, int? sashProfile, ColorOverrides colorOverrides, SashType sashType, FillingType fillingType) : base(suite)
    {
        SashProfile = sashProfile;
        ColorOverrides = colorOverrides ?? throw new ArgumentNullException(nameof(colorOverrides));
        SashType = sashType;
        FillingType = fillingType;
    }

    /// <summary>
    /// Null when the source surface had no sash profile; in that case no sash profile command is
    /// added on paste.
    /// </summary>
    public int? SashProfile { get; }
    public ColorOverrides ColorOverrides { get; }
    public SashType SashType { get; }
    public FillingType FillingType { get; }

    public override bool CanCreateCommand(Construction construction, IReadOnlyCollection<IReadableGridElement> elements)
    {
        if (elements == null)
            throw new ArgumentNullException(nameof(elements));
        // Suites are matched by CombinedIdentifier, so a copy from one suite cannot be pasted into
        // a construction that uses another.
        return construction.ElevationGridPayload.SystemContainer.Suite.CombinedIdentifier == Suite.CombinedIdentifier && elements.OfType<Surface>().Any();
    }

    public override IConstructionCommand CreateCommand(Construction construction, IReadOnlyCollection<IReadableGridElement> elements)
    {
        if (construction == null)
            throw new ArgumentNullException(nameof(construction));
        if (elements == null)
            throw new ArgumentNullException(nameof(elements));
        // Materialised once so every command receives the same surface array.
        var surfaces = elements.OfType<Surface>().ToArray();
        var commands = new List<IConstructionCommand>
        {
             new ChangeInsertionColorConstructionCommand(construction, ColorOverrides, surfaces),
             new ChangeFillingTypeConstructionCommand(construction, FillingType, surfaces),
             new ChangeSashTypeConstructionCommand(construction, SashType, surfaces)
        };
        if (SashProfile.HasValue)
        {
            commands.Add(new ChangeSashProfileConstructionCommand(construction, SashProfile.GetValueOrDefault(), surfaces));
        }
        return new GroupConstructionCommand(construction, commands);
    }
}
