using Telmelia.BIM.ELLELIA.Database.Model;
using System;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;

/// <summary>
///     Identifies the requirements for the left or right side (body) of an aperture
/// </summary>
public sealed class PreselectionWorkSide
{
    private DatabaseSashType? _sashType;
    private FillingType? _fillingType;
    private int? _rail;

    /// <summary>
    ///     Creates a new instance of the class <see cref="PreselectionWorkSide"/>
    /// </summary>
    /// <param name="preselectionSideOrigin">The initial values for which it should be preselected</param>
    /// <param name="requirement">The requirements with the previous value</param>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="requirement"/> Is <see langword="null"/></exception>
    public PreselectionWorkSide(PreselectionSide preselectionSideOrigin, SideRequirement requirement)
    {
        // The origin stays fixed; setters store only overrides on top of it.
        PreselectionSideOrigin = preselectionSideOrigin;
        Requirement = requirement ?? throw new ArgumentNullException(nameof(requirement));
    }


    /// <summary>
    ///     Gets the inital side
    /// </summary>
    public PreselectionSide PreselectionSideOrigin { get; }

    /// <summary>
    ///     Gets the requirement
    /// </summary>
    public SideRequirement Requirement { get; }


    /// <summary>
    ///     Gets and sets the sash type
    /// </summary>
    public DatabaseSashType SashType
    {
        // Until a value is set, the origin value is returned; once set, the override can't be
        // cleared back to the origin.
        get => _sashType ?? PreselectionSideOrigin.SashType;
        set => _sashType = value;
    }

    /// <summary>
    ///     Gets and sets the filling type
    /// </summary>
    public FillingType FillingType
    {
        get => _fillingType ?? PreselectionSideOrigin.FillingType;
        set => _fillingType = value;
    }

    /// <summary>
    ///     Gets and sets the rail
    /// </summary>
    public int Rail
    {
        get => _rail ?? PreselectionSideOrigin.Rail;
        set => _rail = value;
    }

    /// <summary>
    ///     Creates the output value of this instance
    /// </summary>
    public PreselectionSide CreatePreselectionSide()
        => new PreselectionSide(SashType, FillingType, Rail);
}
