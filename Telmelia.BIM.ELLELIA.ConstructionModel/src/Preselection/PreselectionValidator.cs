using JetBrains.Annotations;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Configuration;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.Logging;
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection;

/// <summary>
///     Takes care of the automatic preselection of section profiles
/// </summary>
public sealed class PreselectionValidator
{
    [NotNull]
    private readonly SystemContainer _systemContainer;
    [NotNull]
    private readonly FillingAssignment _fillingAssignment;

    /// <summary>
    ///     Creates a new instance of the class <see cref="PreselectionValidator"/>
    /// </summary>
    /// <param name="systemContainer"></param>
    /// <param name="fillingAssignment"></param>
    /// <exception cref="ArgumentNullException">Thrown if any of the arguments is <see langword="null"/></exception>
    public PreselectionValidator([NotNull] SystemContainer systemContainer, [NotNull] FillingAssignment fillingAssignment)
    {
        _systemContainer = systemContainer ?? throw new ArgumentNullException(nameof(systemContainer));
        _fillingAssignment = fillingAssignment ?? throw new ArgumentNullException(nameof(fillingAssignment));
    }

    /// <summary>
    ///     Executes the preselection with the given configuration
    /// </summary>
    /// <param name="configuration"></param>
    /// <param name="modified"></param>
    /// <returns>The result of the preselection</returns>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="configuration"/> Is <see langword="null"/></exception>
    public PreselectionResult Execute([NotNull] PreselectionConfiguration configuration, out Container2d<PreselectionWorkload>? modified)
    {
        if (configuration == null)
        {
            throw new ArgumentNullException(nameof(configuration));
        }

        // A fresh loop per call, so no state from an earlier run can leak into this configuration.
        var loop = new PreselectionLoop(_systemContainer, _fillingAssignment);
        // The logger subscription lives only for this call; disposing it after the loop returns
        // detaches the logger again.
        using var subscriber = loop.Subscribe(new PreselectionLogger(LoggerSingleton.Instance));
        return loop.Execute(configuration, out modified);
    }

    /// <summary>
    ///     Executes the preselection with multiple configuration.<br/>
    ///     The first configuration which successes will be used for the following pre-selection.
    /// </summary>
    /// <param name="configurationGenerators"></param>
    /// <param name="modified"></param>
    /// <returns>The result of the preselection</returns>
    public PreselectionResult Execute(IReadOnlyList<Configurator> configurationGenerators, out Container2d<PreselectionWorkload>? modified)
    {
        if (configurationGenerators == null)
        {
            throw new ArgumentNullException(nameof(configurationGenerators));
        }

        // One loop is shared by all generators, so any state it keeps may carry from a failed
        // attempt into the next one.
        var loop = new PreselectionLoop(_systemContainer, _fillingAssignment);
        foreach (var configurationGenerator in configurationGenerators)
        {
            // Subscribed per attempt and disposed at the end of each iteration, so only one logger
            // is attached at a time.
            using var subscriber = loop.Subscribe(new PreselectionLogger(LoggerSingleton.Instance));
            // Each configuration is generated only when its turn comes, so later generators never
            // run once an earlier one succeeds.
            var configuration = configurationGenerator.Generate();
            var result = loop.Execute(configuration, out modified);
            // Any result other than Failed ends the search, and modified then holds what that
            // successful attempt produced.
            if (result != PreselectionResult.Failed)
            {
                return result;
            }
        }

        // Reached when every attempt failed or the list is empty; modified is reset so no partial
        // result from a failed run is returned.
        modified = null;
        return PreselectionResult.Failed;
    }
}
