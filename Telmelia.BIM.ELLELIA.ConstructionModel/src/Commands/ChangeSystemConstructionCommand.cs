/*
 * Switches a construction to the system held by a given system container. Execute compares the
 * target container with the one in the elevation payload. The same suite and group returns
 * Unchanged, and the same suite with another group only swaps the container. A different suite is
 * applied inside one scoped transaction: it replaces the container and filling assignment, resets
 * colors and surface fillings, collapses the grid when the suite has no mullions, and runs a sash
 * preselection that CreatePreselectionConfiguration builds from the updated surfaces. It then
 * notifies and commits, or discards on failure.
 */
using System;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Configuration;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Converter;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Commands;

public sealed class ChangeSystemConstructionCommand : IConstructionCommand
{
    private readonly Construction _construction;
    private readonly SystemContainer _systemContainer;
    private readonly FillingAssignment _fillingAssignment;

    public ChangeSystemConstructionCommand(Construction construction, SystemContainer systemContainer, FillingAssignment fillingAssignment)
    {
        _construction = construction ?? throw new ArgumentNullException(nameof(construction));
        _systemContainer = systemContainer ?? throw new ArgumentNullException(nameof(systemContainer));
        _fillingAssignment = fillingAssignment ?? throw new ArgumentNullException(nameof(fillingAssignment));
    }

    public ChangeInformationType Execute()
    {
        var payload = _construction.ElevationGridPayload;

        // The suite is compared first: a group-only change keeps fillings and geometry, so the
        // container is swapped without a transaction scope or notifications.
        if (_systemContainer.EqualsSuite(payload.SystemContainer))
        {
            if (_systemContainer.EqualsGroup(payload.SystemContainer))
            {
                return ChangeInformationType.Unchanged;
            }

            // The record copy replaces only SystemContainer; the payload's existing
            // FillingAssignment is kept in this branch.
            _construction.ElevationGridPayload = payload with
            {
                SystemContainer = _systemContainer
            };

            return ChangeInformationType.Changed;
        }

        // Every later change lives in this scope; the two failure paths call Discard and the
        // success path calls Commit before the scope is disposed.
        using (_construction.TransactionHandler.CreateScoped("ChangeSystem"))
        {
            _construction.ElevationGridPayload = payload with
            {
                SystemContainer = _systemContainer,
                FillingAssignment = _fillingAssignment
            };

            _construction.ColorSelection.SetIdenticalColors(_systemContainer.Suite.Item.Colors);

            var surfaces = _construction.RootGrid.Elements
                .OfType<Surface>();
            
            foreach (var surface in surfaces)
            {
                var surfacePayload = surface.GetPayload<InsertionGridPayload>();
                // If the new assignment has no filling for the surface's current filling type, the
                // glass filling is used instead; if glass is missing too, the whole change is
                // discarded, including surfaces already updated earlier in this loop.
                if (!_fillingAssignment.TryGetFilling(surfacePayload.Filling.FillingType, out var filling)
                    && !_fillingAssignment.TryGetFilling(FillingType.Glass, out filling))
                {
                    _construction.TransactionHandler.Discard();

                    LoggerSingleton.Instance.AddMessage("Unable to change the filling.");

                    return ChangeInformationType.Failed;
                }
                    
                // Color overrides are reset so per-surface colors from the previous system do not
                // carry over.
                surface.UpdatePayload<InsertionGridPayload>(insertionPayload => insertionPayload with
                {
                    Filling = filling,
                    ColorOverrides = ColorOverrides.Default
                });
            }

            var lengthY = _construction.Size[Fields.FieldDirection.AxisY].CurrentLength;
            var lengthX = _construction.Size[Fields.FieldDirection.AxisX].CurrentLength;
            
            // A suite without mullions cannot keep field divisions, so a grid with more than one
            // field on either axis, e.g. 2 by 3, is rebuilt as 1 by 1.
            if (!_systemContainer.Suite.Item.SuiteContent.ContainsMullion 
                && (lengthY > 1 || lengthX > 1))
            {
                //merge grid elements
                var size = _construction.Size.CalculateAbsolutes().GetSize(System.Drawing.Point.Empty);

                var helper = new ConstructionCommandHelper(_construction);
                helper.CreateGrid(1,1);

                _construction.Size[Fields.FieldDirection.AxisX].SetSizeAll((int)size.X);
                _construction.Size[Fields.FieldDirection.AxisY].SetSizeAll((int)size.Y);
            }

            // Preselection runs only when the grid has elements, and it is skipped for
            // lift-and-slide suites.
            if (_construction.RootGrid.Elements.Count > 0)
            {
                if (!_systemContainer.Suite.Item.SuiteContent.ContainsLiftAndSlide)
                {
                    var preselectionConfiguration = CreatePreselectionConfiguration();
                    // The default sash types of the new suite for glass and for panel fillings are
                    // passed to ChangeSystem as the window and panel defaults.
                    var dbSashTypeWindow = _systemContainer.Suite.Item.GetDefaultSashType(_fillingAssignment.Glass).AsDataBaseType();
                    var dbSashTypePanel = _systemContainer.Suite.Item.GetDefaultSashType(_fillingAssignment.Panel).AsDataBaseType();
                    var configurations = new PreselectionConfigurations(preselectionConfiguration)
                        .ChangeSystem(dbSashTypeWindow, dbSashTypePanel);

                    var isExecuted = new ConstructionCommandHelper(_construction)
                        .ExecutePreselection(configurations);

                    if (isExecuted == false)
                    {
                        _construction.TransactionHandler.Discard();

                        LoggerSingleton.Instance.AddMessage("Unable to change the system.");

                        return ChangeInformationType.Failed;
                    }
                }
            }
            
            // Both notifications are raised inside the transaction, before Commit.
            _construction.TransactionHandler.Notify(new ConstructionArgument(ConstructionNotification.ChangedFilling,_construction.RootGrid));
            _construction.TransactionHandler.Notify(new ConstructionArgument(ConstructionNotification.ChangedSystem, _construction.RootGrid));

            _construction.TransactionHandler.Commit();

            return ChangeInformationType.Changed;
        }
    }

    /// <summary>
    /// Reads the surface payloads, which by now carry the new fillings, and records a default sash
    /// type only for surfaces whose current sash type the new suite does not support for that
    /// filling.
    /// </summary>
    private Preselection.Models.PreselectionConfiguration CreatePreselectionConfiguration()
    {
        var workFactory = PreselectionWorkloadFactory.CreateInstance(_construction, true);

        var surfaces = _construction.RootGrid.Elements
           .OfType<Surface>();

        foreach (var surface in surfaces)
        {
            var payload = surface.GetPayload<InsertionGridPayload>();
            var filling = payload.Filling;
            var dbSashType = payload.SashType.AsDataBaseType();

            var configuration = _systemContainer.Suite.Item;
            // All three checks must pass: the filling's used list contains the converted sash
            // type, UsedSashTypes has an entry for it, and that entry contains the surface's own
            // sash type.
            var exist = configuration.UsedFillingSashTypes[filling.Id].Contains(dbSashType) && configuration.UsedSashTypes.TryGetValue(dbSashType, out var fillingSashTypes) && fillingSashTypes.Contains(payload.SashType);
            if (exist == false)
            {
                //select default
                var dbDefaultSashType = configuration.DefaultFillingSashTypes[filling.Id];
                // TryAdd keeps the first value stored for a surface identifier.
                workFactory.SashTypes.TryAdd(surface.UniqueIdentifier, dbDefaultSashType);

                foreach (var edge in surface.Edges)
                {
                    var edgePayload = edge.GetPayload<SectionGridPayload>();
                    var isCasement = edgePayload.IsProfileCategory(TypeOfProfile.Casement);
                    // Only edges whose profile category is Casement are recorded.
                    if (isCasement == false)
                    {
                        continue;
                    }

                    // Each casement edge of a surface that got a default sash type is added with
                    // the value 0, and TryAdd leaves an existing entry untouched.
                    workFactory.DoubleCasements.TryAdd(edge.UniqueIdentifier, 0);
                }
            }

        }

        return workFactory.Create();
    }
}
