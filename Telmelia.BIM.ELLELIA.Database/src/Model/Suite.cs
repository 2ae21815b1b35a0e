using System;
using System.Collections.Generic;

namespace Telmelia.BIM.ELLELIA.Database.Model;

/// <summary>
/// The root of the database, which contains every loaded instance.
/// </summary>
public sealed class Suite : IDatabaseItem
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Suite"/> class.
    /// </summary>
    /// <param name="suiteDefinition">The suite definition.</param>
    /// <param name="suiteContent">Content of the suite.</param>
    /// <param name="suiteParameters">The suite parameters.</param>
    /// <param name="colors">The colors.</param>
    /// <param name="sections">The sections.</param>
    /// <param name="sectionInstances">The section instances.</param>
    /// <param name="liftAndSlideConfigurations">The life and slide configurations.</param>
    /// <param name="fillings">The fillings.</param>
    /// <param name="fillingAssignments">The filling assignments.</param>
    /// <param name="usedSashTypes">The used sash types.</param>
    /// <param name="usedFillingSashTypes">Defines all used database sash types, which contains a specific filling (id).</param>
    /// <param name="defaultFillingSashTypes">The default filling type dependent on the sash type.</param>
    /// <param name="restrictions">The restrictions.</param>
    /// <param name="connections">The connections.</param>
    public Suite(
        SuiteDefinition suiteDefinition,
        SuiteContent suiteContent,
        IReadOnlyDictionary<DatabaseParameterType, DatabaseParameter> suiteParameters,
        IReadOnlyList<ModelColor> colors,
        IReadOnlyList<Section> sections,
        IReadOnlyList<SectionInstance> sectionInstances,
        IReadOnlyList<LiftAndSlideConfiguration> liftAndSlideConfigurations,
        IReadOnlyDictionary<int, Filling> fillings,
        IReadOnlyList<FillingAssignment> fillingAssignments,
        IReadOnlyDictionary<DatabaseSashType, IReadOnlyCollection<SashType>> usedSashTypes,
        IReadOnlyDictionary<int, IReadOnlyCollection<DatabaseSashType>> usedFillingSashTypes,
        IReadOnlyDictionary<int, SashType> defaultFillingSashTypes,
        IReadOnlyList<RestrictionSet> restrictions,
        IReadOnlyList<Connection> connections)
    {
        // SuiteContent is a struct and is not null-checked. SuiteContent.Empty is the value when
        // nothing was parsed.
        SuiteDefinition = suiteDefinition ?? throw new ArgumentNullException(nameof(suiteDefinition));
        // All reference arguments except the content must be non-null. Empty collections are
        // accepted and make GetSections return an empty dictionary.
        SuiteContent = suiteContent;
        SuiteParameters = suiteParameters ?? throw new ArgumentNullException(nameof(suiteParameters));
        Colors = colors ?? throw new ArgumentNullException(nameof(colors));
        Sections = sections ?? throw new ArgumentNullException(nameof(sections));
        SectionInstances = sectionInstances ?? throw new ArgumentNullException(nameof(sectionInstances));
        LiftAndSlideConfigurations = liftAndSlideConfigurations ??
                                     throw new ArgumentNullException(nameof(liftAndSlideConfigurations));
        Fillings = fillings ?? throw new ArgumentNullException(nameof(fillings));
        FillingAssignments = fillingAssignments ?? throw new ArgumentNullException(nameof(fillingAssignments));
        UsedSashTypes = usedSashTypes ?? throw new ArgumentNullException(nameof(usedSashTypes));
        UsedFillingSashTypes = usedFillingSashTypes ?? throw new ArgumentNullException(nameof(usedFillingSashTypes));
        DefaultFillingSashTypes = defaultFillingSashTypes ?? throw new ArgumentNullException(nameof(defaultFillingSashTypes));
        Restrictions = restrictions ?? throw new ArgumentNullException(nameof(restrictions));
        Connections = connections ?? throw new ArgumentNullException(nameof(connections));
    }

    /// <inheritdoc />
    public int Id => SuiteDefinition.Id;

    /// <summary>
    /// Gets the suite definition.
    /// </summary>
    public SuiteDefinition SuiteDefinition { get; }

    // The suite's identifiers as 018 (ConstructionImporter) names them; they are the definition's.
    public Guid PermanentGuid => SuiteDefinition.PermanentGuid;

    public Guid RandomGuid => SuiteDefinition.RandomGuid;

    /// <summary>
    /// Gets the suite content. These is the exact content of the suite.
    /// Could be <see cref="SuiteContent.Empty"/> if the content was not parsed or no content was found during parsing.
    /// </summary>
    public SuiteContent SuiteContent { get; }

    /// <summary>
    /// Gets the suite parameters.
    /// </summary>
    public IReadOnlyDictionary<DatabaseParameterType, DatabaseParameter> SuiteParameters { get; }

    /// <summary>
    /// Gets the colors.
    /// </summary>
    public IReadOnlyList<ModelColor> Colors { get; }

    /// <summary>
    /// Gets the sections.
    /// </summary>
    public IReadOnlyList<Section> Sections { get; }

    /// <summary>
    /// Gets the section instances.
    /// </summary>
    public IReadOnlyList<SectionInstance> SectionInstances { get; }

    /// <summary>
    /// Gets the life and slide configurations.
    /// </summary>
    public IReadOnlyList<LiftAndSlideConfiguration> LiftAndSlideConfigurations { get; }

    /// <summary>
    /// Gets a dictionary stored with fillings.
    /// </summary>
    public IReadOnlyDictionary<int, Filling> Fillings { get; }

    /// <summary>
    /// Gets a list stored with filling assignment.
    /// </summary>
    public IReadOnlyList<FillingAssignment> FillingAssignments { get; }

    /// <summary>
    /// (database) Gets a used sash types.
    /// (logiKal) Gets the used sash types in the equal order as they are stored inside logiKal.
    /// </summary>
    public IReadOnlyDictionary<DatabaseSashType, IReadOnlyCollection<SashType>> UsedSashTypes { get; }

    /// <summary>
    /// Gets a dictionary stored with all used database sash types, which contains a specific filling (id).
    /// </summary>
    public IReadOnlyDictionary<int, IReadOnlyCollection<DatabaseSashType>> UsedFillingSashTypes { get; }

    /// <summary>
    /// Gets a dictionary stored with default fillings dependent to the database sash type.
    /// </summary>
    public IReadOnlyDictionary<int, SashType> DefaultFillingSashTypes { get; }

    /// <summary>
    /// Gets the restrictions.
    /// </summary>
    public IReadOnlyList<RestrictionSet> Restrictions { get; }

    /// <summary>
    /// Gets the connections.
    /// </summary>
    public IReadOnlyList<Connection> Connections { get; }

    /// <summary>
    /// Gets the sections matching the given alignment, sash types and filling types, grouped by their type of profile.
    /// </summary>
    /// <param name="alignment">The alignment.</param>
    /// <param name="sashTypeSide1">The sash type of side 1.</param>
    /// <param name="sashTypeSide2">The sash type of side 2.</param>
    /// <param name="fillingTypeSide1">The filling type of side 1.</param>
    /// <param name="fillingTypeSide2">The filling type of side 2.</param>
    /// <param name="fillingAssignment">The filling assignment used to resolve the fillings.</param>
    /// <returns>The matching sections grouped by their type of profile.</returns>
    public Dictionary<TypeOfProfile, List<SectionInstance>> GetSections(
        Alignment alignment,
        DatabaseSashType sashTypeSide1,
        DatabaseSashType sashTypeSide2,
        FillingType fillingTypeSide1,
        FillingType fillingTypeSide2,
        FillingAssignment fillingAssignment)
    {
        // The assignment is dereferenced right away, so null is rejected up front.
        if (fillingAssignment is null)
        {
            throw new ArgumentNullException(nameof(fillingAssignment));
        }

        // The TryGetFilling results are ignored. A type that cannot be resolved leaves the filling
        // as whatever the out parameter holds, which is then compared as the filling to match.
        fillingAssignment.TryGetFilling(fillingTypeSide1, out var fillingSide1);
        fillingAssignment.TryGetFilling(fillingTypeSide2, out var fillingSide2);
        // The resolved fillings go to the overload that compares by filling id.
        return GetSections(alignment, sashTypeSide1, sashTypeSide2, fillingSide1, fillingSide2);
    }

    /// <summary>
    /// Gets the sections matching the given alignment, sash types and fillings, grouped by their type of profile.
    /// </summary>
    /// <param name="alignment">The alignment.</param>
    /// <param name="sashTypeSide1">The sash type of side 1.</param>
    /// <param name="sashTypeSide2">The sash type of side 2.</param>
    /// <param name="fillingSide1">The filling of side 1.</param>
    /// <param name="fillingSide2">The filling of side 2.</param>
    /// <returns>The matching sections grouped by their type of profile.</returns>
    public Dictionary<TypeOfProfile, List<SectionInstance>> GetSections(
        Alignment alignment,
        DatabaseSashType sashTypeSide1,
        DatabaseSashType sashTypeSide2,
        Filling fillingSide1,
        Filling fillingSide2)
    {
        // Fillings are matched by id, not by reference. A null filling only matches a side whose
        // Filling is null, because both sides of the comparison are then null.
        return GetSections(
            alignment,
            sectionInstance => sectionInstance.Side1.Sashtype == sashTypeSide1 &&
                               sectionInstance.Side2.Sashtype == sashTypeSide2 &&
                               sectionInstance.Side1.Filling?.Id == fillingSide1?.Id &&
                               sectionInstance.Side2.Filling?.Id == fillingSide2?.Id);
    }

    /// <summary>
    /// Gets the sections matching the given alignment and filter, grouped by their type of profile.
    /// Sections without an alignment match every alignment.
    /// </summary>
    /// <param name="alignment">The alignment.</param>
    /// <param name="filter">The filter.</param>
    /// <returns>The matching sections grouped by their type of profile.</returns>
    public Dictionary<TypeOfProfile, List<SectionInstance>> GetSections(Alignment alignment, Func<SectionInstance, bool> filter)
    {
        if (filter is null)
        {
            throw new ArgumentNullException(nameof(filter));
        }

        var result = new Dictionary<TypeOfProfile, List<SectionInstance>>();
        foreach (var sectionInstance in SectionInstances)
        {
            // An alignment equal to default acts as a wildcard, so such sections appear in the
            // results for every requested alignment.
            if (sectionInstance.Section.Alignment != default && sectionInstance.Section.Alignment != alignment)
            {
                continue;
            }

            // The filter runs only after the alignment check, so it never sees sections of another
            // alignment.
            if (!filter(sectionInstance))
            {
                continue;
            }

            // Results are grouped by profile type. Within each group they keep the order of
            // SectionInstances.
            var typeOfProfile = sectionInstance.Section.GetTypeOfProfile();
            if (!result.TryGetValue(typeOfProfile, out var sectionInstances))
            {
                // A list is created only when the first match of a type appears, so the result
                // never contains empty groups.
                result[typeOfProfile] = sectionInstances = new List<SectionInstance>();
            }

            sectionInstances.Add(sectionInstance);
        }

        return result;
    }

    /// <summary>
    /// Gets the default sash type of the given filling.
    /// </summary>
    /// <param name="filling">The filling.</param>
    /// <returns>The default sash type or <see cref="SashType.Unknown"/> when none is defined.</returns>
    public SashType GetDefaultSashType(Filling filling)
    {
        // A null filling and a filling without a default entry both fall back to SashType.Unknown
        // instead of throwing.
        if (filling is null || !DefaultFillingSashTypes.TryGetValue(filling.Id, out var sashType))
        {
            return SashType.Unknown;
        }

        return sashType;
    }
}
