/*
 * Holds, unchanged after construction, what a section view tooltip needs: the data accessor, the
 * hovered profile element, the mouse position in local and global coordinates, the view
 * perspective, and whether debug details are shown.
 */
using System.Numerics;

using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Models;

public sealed class SectionTooltipModel
{
    /// <summary>
    /// Only the accessor and the profile element are reference types, so they are the only values
    /// checked for null.
    /// </summary>
    public SectionTooltipModel(IDataAccessor dataAccessor,
        ProfileElement profileElement,
        Vector2 mouseLocationLocal,
        Vector2 mouseLocationGlobal,
        SectionPerspective perspective,
        bool showDebugInformation)
    {
        DataAccessor = dataAccessor ?? throw new ArgumentNullException(nameof(dataAccessor));
        ProfileElement = profileElement ?? throw new ArgumentNullException(nameof(profileElement));
        MouseLocationLocal = mouseLocationLocal;
        MouseLocationGlobal = mouseLocationGlobal;
        Perspective = perspective;
        ShowDebugInformation = showDebugInformation;
    }

    public IDataAccessor DataAccessor { get; }
    public ProfileElement ProfileElement { get; }
    public Vector2 MouseLocationLocal { get; }
    public Vector2 MouseLocationGlobal { get; }
    public SectionPerspective Perspective { get; }
    public bool ShowDebugInformation { get; }
}
