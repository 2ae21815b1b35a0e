/*
 * Turns each given center edge into a double casement: it sets new sash types on the two surfaces
 * beside the edge, gives their other double-casement edges a plain section, and puts one shared
 * double-casement section on the edges the two surfaces share. Execute does this inside one scoped
 * transaction, then feeds the touched edges and surfaces into a preselection workload and runs the
 * double-casement configuration. Any failure discards the transaction and returns Failed;
 * otherwise size constraints are validated and the transaction is committed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Extensions;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Configuration;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Converter;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Commands;

public sealed class AddDoubleCasementConstructionCommand : IConstructionCommand
{
    private readonly Construction _construction;
    private readonly IReadOnlyList<Edge> _centerEdges;
    private readonly ProfileCombination _profileCombination;
    private readonly DoubleCasementType _doubleCasementType;

    public AddDoubleCasementConstructionCommand(Construction construction, IReadOnlyList<Edge> centerEdges,
        ProfileCombination profileCombination, DoubleCasementType doubleCasementType)
    {
        // Null or empty center edges and a null construction are rejected here; the profile
        // combination and casement type are stored unchecked.
        ArgumentNullException.ThrowIfNull(centerEdges);

        if (centerEdges.Count == 0)
        {
            throw new ArgumentException("Value cannot be an empty collection.", nameof(centerEdges));
        }

        _construction = construction ?? throw new ArgumentNullException(nameof(construction));
        _centerEdges = centerEdges;
        _profileCombination = profileCombination;
        _doubleCasementType = doubleCasementType;
    }

    public ChangeInformationType Execute()
    {
        using (_construction.TransactionHandler.CreateScoped("AddDoubleCasement"))
        {
            // Sets remove duplicates, so a surface or edge reached from two neighbouring center
            // edges is fed to the factory only once.
            HashSet<Edge> edgesToPreselect = new();
            HashSet<Surface> insertions = new();

            foreach (Edge centerEdge in _centerEdges)
            {
                // A failure on any center edge discards the whole transaction, including the
                // changes already made for earlier center edges.
                if (!TryAddDoubleCasement(centerEdge, out var edges, out var doubleCasements))
                {
                    _construction.TransactionHandler.Discard();
                    LoggerSingleton.Instance.AddMessage("It was not possible to combine the insertions and preselect the edges with concrete sections.",
                                                        LoggerPriority.Info);

                    return ChangeInformationType.Failed;
                }

                edgesToPreselect.UnionWith(edges);
                insertions.UnionWith(doubleCasements);
            }

            // Each dictionary is keyed by the element's unique identifier; TryAdd keeps the first
            // value stored for a key.
            PreselectionWorkloadFactory factory = PreselectionWorkloadFactory.CreateInstance(_construction, false);

            foreach (var edge in edgesToPreselect)
            {
                SectionInstance section = edge.GetSection();
                var guid = edge.UniqueIdentifier;

                factory.ProfileTypes.TryAdd(guid, section.Section.GetTypeOfProfile());
                factory.BottomConfigurations.TryAdd(guid, section.Section.BottomProfile);
                factory.DoubleCasements.TryAdd(guid, section.InstanceDoubleCasementSide());
                factory.Profiles.TryAdd(guid, section.Section.Profile);
                factory.ProfilesSide1.TryAdd(guid, section.Side1.Profile);
                factory.ProfilesSide2.TryAdd(guid, section.Side2.Profile);
                factory.StartItems.Add(edge.UniqueIdentifier);
            }

            foreach (var insertion in insertions)
            {
                var guid = insertion.UniqueIdentifier;

                var payload = insertion.GetPayload<InsertionGridPayload>();
                factory.SashTypes.TryAdd(guid, payload.SashType);
                factory.Fillings.TryAdd(guid, payload.Filling);
                // Every insertion starts the preselection with zero rails.
                factory.Rails.TryAdd(guid, 0);
            }

            // Edges of the insertions that are neither splitting edges nor bottom edges are marked
            // TypeOfProfile.None. For example, for two side-by-side surfaces the outer side and
            // top edges get None, while the shared edge and the bottom edges do not.
            var elementsNoCasement = insertions.SelectMany(insertion => insertion.Edges)
                                               .Except(edgesToPreselect)
                                               .Except(insertions.SelectMany(insertion => insertion.BottomEdges()));

            foreach (var edge in elementsNoCasement)
            {
                factory.ProfileTypes.TryAdd(edge.UniqueIdentifier, TypeOfProfile.None);
            }

            var workload = factory.Create();
            var preselection = new PreselectionConfigurations(workload);
            var configurators = preselection.AddDoubleCasementConfiguration();

            ConstructionCommandHelper helper = new(_construction);
            // The double-casement configurators must find a section for each edge, or the whole
            // command fails.
            bool result = helper.ExecutePreselection(configurators);

            if (!result)
            {
                _construction.TransactionHandler.Discard();
                LoggerSingleton.Instance.AddMessage("It was not possible to assign a section to each edge.", LoggerPriority.Info);

                return ChangeInformationType.Failed;
            }

            // Constraints are validated before the commit so the committed state has passed the
            // size checks.
            _construction.Size.ValidateConstraints();
            _construction.TransactionHandler.Commit();
        }

        return ChangeInformationType.Changed;
    }

    private bool TryAddDoubleCasement(Edge centerEdge, out List<Edge> splittingEdges, out List<Surface> insertions)
    {
        splittingEdges = null;
        insertions = null;

        // The converter yields the sash type for each side and the side index that the chosen
        // center section must report.
        DoubleCasementTypeConverter.GetSashTypes(_doubleCasementType, out SashType sashSide1, out SashType sashSide2, out int doubleCasementSide);

        Suite suite = _construction.ElevationGridPayload.SystemContainer.Suite.Item;

        Surface surfaceSide1 = centerEdge.SurfaceSide1;
        Surface surfaceSide2 = centerEdge.SurfaceSide2;
        // The with expression copies the payload and changes only its SashType.
        surfaceSide1.UpdatePayload<InsertionGridPayload>(payload => payload with
        {
            SashType = sashSide1
        });

        surfaceSide2.UpdatePayload<InsertionGridPayload>(payload => payload with
        {
            SashType = sashSide2
        });

        int preAndPostDoubleCasperRequired = 2;
        insertions = new List<Surface>(preAndPostDoubleCasperRequired)
        {
            surfaceSide1,
            surfaceSide2
        };


        // The center edge is kept out of the plain-section reset because it receives the
        // double-casement section below.
        List<Edge> edgesNotContainingDoubleCasement = new()
        {
            centerEdge
        };

        // Only edges whose current section has a DoubleCasement value above zero are picked; an
        // edge without a section gives a null comparison and is skipped.
        var preferedField = surfaceSide1.Edges.Where(edge => edge.GetSection()?.Section.DoubleCasement > 0)
                                            .Except(edgesNotContainingDoubleCasement);

        // Side 1 looks up sections with the edge's own side-1 sash type first and the new side-1
        // sash second; side 2 below uses the reverse order. A false result leaves payloads already
        // changed, and the caller then discards the transaction.
        if (!TryRemoveDoubleCasement(preferedField,
                                     edge => edge.GetSections(suite, edge.GetSashTypeSide1().AsDataBaseType(), sashSide1.AsDataBaseType())))
        {
            return false;
        }

        var preferedReveal = surfaceSide2.Edges.Where(edge => edge.GetSection()?.Section.DoubleCasement > 0)
                                           .Except(edgesNotContainingDoubleCasement);

        if (!TryRemoveDoubleCasement(preferedReveal,
                                     edge => edge.GetSections(suite, sashSide2.AsDataBaseType(), edge.GetSashTypeSide2().AsDataBaseType())))
        {
            return false;
        }

        splittingEdges = insertions.SharingEdges();

        // For each splitting edge this gathers the DoubleCasement sections whose side index
        // matches, then keeps only sections common to every edge by section id, then those
        // matching all three profiles of the combination. Among those left, the one with the most
        // Favorite bits wins: Favorite 0b1011 (three bits) beats 0b0100 (one bit).
        var centerSection = splittingEdges.Select(edge =>
                                                      edge.GetSections(suite, sashSide1.AsDataBaseType(), sashSide2.AsDataBaseType()))
                                          .Select(possibleProfiles => possibleProfiles.Where(profile => profile.Key == TypeOfProfile.DoubleCasement))
                                          .Select(possibleProfiles => possibleProfiles.SelectMany(profile =>
                                                      profile.Value.Where(section => section.InstanceDoubleCasementSide() == doubleCasementSide)))
                                          .IntersectMany(new SectionIdEqualityComparer())
                                          .Where(possibleSection =>
                                          {
                                              bool profileMatched = _profileCombination.Profile == possibleSection.Section.Profile;
                                              bool side1Matched = possibleSection.Side1.Profile == _profileCombination.ProfileSide1;
                                              bool side2Matched = possibleSection.Side2.Profile == _profileCombination.ProfileSide2;

                                              return profileMatched && side1Matched && side2Matched;
                                          })
                                          .MaxBy(section => MathUtils.CountBits((long)section.Section.Favorite));

        // No section fits every splitting edge and the requested profile combination.
        if (centerSection is null)
        {
            return false;
        }

        foreach (Edge splittingEdge in splittingEdges)
        {
            // Every splitting edge gets the same chosen section, so the casement reads as one
            // section across them.
            splittingEdge.SetPayload(new SectionGridPayload(centerSection));
        }

        return true;
    }

    /// <summary>
    /// Gives each edge the TypeOfProfile.None section from the lookup that has the most Favorite
    /// bits set. It stops at the first edge with no such section and returns false, leaving edges
    /// handled before it already changed.
    /// </summary>
    private bool TryRemoveDoubleCasement(IEnumerable<Edge> doubleCasmentEdges,
        Func<Edge, IReadOnlyDictionary<TypeOfProfile, List<SectionInstance>>> getPossibleSections)
    {
        foreach (Edge edge in doubleCasmentEdges)
        {
            var section = getPossibleSections(edge).Where(profile => profile.Key == TypeOfProfile.None)
                                                   .SelectMany(profilePair => profilePair.Value)
                                                   .MaxBy(section => MathUtils.CountBits((long)section.Section.Favorite));

            if (section is null)
            {
                return false;
            }

            edge.SetPayload(new SectionGridPayload(section));
        }

        return true;
    }
}
