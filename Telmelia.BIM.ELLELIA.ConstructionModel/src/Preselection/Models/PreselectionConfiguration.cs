using System;
using System.Collections.Generic;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;

/// <summary>
///     The configuration for the preselection of section profiles
/// </summary>
public sealed class PreselectionConfiguration
{
    /// <summary>
    ///     Sets the workload for every aperture
    /// </summary>
    public Container2d<PreselectionWorkload> Workload { get; }

    /// <summary>
    ///     Gives the ability to set predefined apertures when the preselection starts
    /// </summary>
    public IReadOnlyList<Guid> StartItems { get; }


    /// <summary>
    ///     Creates a new instance of the class <see cref="PreselectionConfiguration"/>
    /// </summary>
    /// <param name="workload">The workload for every aperture, see: <see cref="Workload"/></param>
    /// <param name="startItems">Predefined start items, see: <see cref="StartItems"/></param>
    /// <exception cref="ArgumentNullException">Thrown when either <paramref name="workload"/> or <paramref name="startItems"/> are <see langword="null"/></exception>
    public PreselectionConfiguration(Container2d<PreselectionWorkload> workload, IReadOnlyList<Guid> startItems)
    {
        // Both are mandatory; an empty StartItems list is valid and means no predefined apertures.
        Workload = workload ?? throw new ArgumentNullException(nameof(workload));
        StartItems = startItems ?? throw new ArgumentNullException(nameof(startItems));
    }
}
