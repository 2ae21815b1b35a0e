/*
 * Builds a new rectangular elevation on a construction inside one transaction scope. It resets
 * colors to the suite's colors, picks a glazing filling assignment, and then either updates or
 * replaces the elevation payload. It then creates a rows-by-columns grid with uniform sizes and
 * runs preselection with a maximal-force configuration. Preselection must succeed before size
 * constraints are validated, notifications are sent and the transaction is committed; if it fails,
 * the change is discarded and Failed is returned.
 */
using System;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Configuration;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Converter;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Commands;

/// <summary>
/// All inputs are captured by the constructor and read only in Execute, so one instance always
/// repeats the same build.
/// </summary>
public sealed class CreateElevationConstructionCommand : IConstructionCommand
{
    private readonly int _rows;
    private readonly int _columns;
    private readonly Construction _construction;
    private readonly SystemContainer _systemContainer;
    private readonly int _rowSize;
    private readonly int _columnSize;
    /// <summary>
    /// When true, an existing elevation payload is thrown away and rebuilt with empty external data
    /// instead of being updated.
    /// </summary>
    private readonly bool _resetPayload;

    public CreateElevationConstructionCommand(Construction construction, SystemContainer systemContainer, int rows, int columns, int rowSize, int columnSize, bool resetPayload)
    {
        _rows = rows;
        // Only construction and systemContainer are null-checked; rows, columns and the two sizes
        // are stored without range checks.
        _construction = construction ?? throw new ArgumentNullException(nameof(construction));
        _systemContainer = systemContainer ?? throw new ArgumentNullException(nameof(systemContainer));
        _rowSize = rowSize;
        _columnSize = columnSize;
        _resetPayload = resetPayload;
        _columns = columns;
    }

    public ChangeInformationType Execute()
    {
        using (_construction.TransactionHandler.CreateScoped("NewElevation: Basic"))
        {
            _construction.ColorSelection.SetIdenticalColors(_systemContainer.Suite.Item.Colors);
            // This touches the surfaces present before CreateGrid runs below, setting each one's
            // InsertionGridPayload color overrides back to ColorOverrides.Default.
            foreach (var surface in _construction.RootGrid.Elements.OfType<Surface>())
            {
                surface.UpdatePayload<InsertionGridPayload>(payload => payload with { ColorOverrides = ColorOverrides.Default });
            }
            var elevationGridPayload = _construction.ElevationGridPayload;
            var fillingPreferenceEstimator = new FillingPreferenceEstimator(_systemContainer.Suite.Item.FillingAssignments);
            // An existing filling assignment is kept as close as possible by asking for the
            // closest glazing match; without a payload or assignment, the suite's preferred
            // glazing assignment is used.
            var fillingAssignment = elevationGridPayload?.FillingAssignment is not null
                ? fillingPreferenceEstimator.GetClosest(elevationGridPayload.FillingAssignment, FillingType.Glazing)
                : fillingPreferenceEstimator.GetPreferred(FillingType.Glazing);
                
            // For example, with an existing payload and _resetPayload false, only
            // FillingAssignment and SystemContainer change, and its elevation, sill and wall
            // information survive through the with-copy; otherwise all three start as Empty.
            _construction.ElevationGridPayload = elevationGridPayload is not null && !_resetPayload
                ? elevationGridPayload with { FillingAssignment = fillingAssignment, SystemContainer = _systemContainer }
                : new ElevationGridPayload(_systemContainer, fillingAssignment, ExternalData.ElevationInformation.Empty, ExternalData.SillInformation.Empty,
                    ExternalData.WallInformation.Empty);
                
            var mainGridCreator = new ConstructionCommandHelper(_construction);
            // The grid is created after the payload is set, so the construction already carries
            // the new system and filling when the grid is built.
            mainGridCreator.CreateGrid(_rows, _columns);

            // Columns run along AxisX and rows along AxisY, so _columnSize goes to X and _rowSize
            // to Y.
            _construction.Size[FieldDirection.AxisX].SetSizeAll(_columnSize);
            _construction.Size[FieldDirection.AxisY].SetSizeAll(_rowSize);

            // The container is built from the construction only after grid and sizes exist, so it
            // describes the new grid.
            var preselectionContainer = PreselectionWorkloadFactory.CreateInstance(_construction, false).Create();
            // The default sash types come from the chosen assignment's glass and panel entries and
            // feed the maximal-force configuration.
            var glassSashType = _systemContainer.Suite.Item.GetDefaultSashType(fillingAssignment.Glass).AsDataBaseType();
            var panelSashType = _systemContainer.Suite.Item.GetDefaultSashType(fillingAssignment.Panel).AsDataBaseType();
            var preselectionConfigurations = new PreselectionConfigurations(preselectionContainer).MaximalForceConfiguration(glassSashType, panelSashType);

            // On failure, Commit is never reached; the scope is discarded and the caller sees
            // Failed.
            if (!mainGridCreator.ExecutePreselection(preselectionConfigurations))
            {
                _construction.TransactionHandler.Discard();
                LoggerSingleton.Instance.AddMessage("Unable to preselect.");
                return ChangeInformationType.Failed;
            }

            _construction.Size.ValidateConstraints();

            // Every root grid element is reported as changed, followed by grid-level creation,
            // system and filling notices; Commit comes last.
            foreach (var element in _construction.RootGrid.Elements)
            {
                _construction.TransactionHandler.Notify(new ConstructionArgument(ConstructionNotification.ChangedElement, element));
            }

            _construction.TransactionHandler.Notify(new ConstructionArgument(ConstructionNotification.CreatedGrid, _construction.RootGrid));
            _construction.TransactionHandler.Notify(new ConstructionArgument(ConstructionNotification.ChangedSystem, _construction.RootGrid));
            _construction.TransactionHandler.Notify(new ConstructionArgument(ConstructionNotification.ChangedFilling, _construction.RootGrid));
            _construction.TransactionHandler.Commit();
            return ChangeInformationType.Changed;
        }
    }
}
