/*
 * Builds a lift-and-slide elevation from a predefined variant that supplies both a preselection
 * container and a filling assignment. FromExisting rebuilds a command for a construction that
 * already holds such an elevation: it derives the elevation's identifier and looks up the matching
 * variant among those generated for the construction's system. Execute first validates the
 * variant's preselection and returns Failed before touching colors, payload or grid. Only then
 * does it reset colors, set the payload and build a single-row grid. Finally it applies the
 * validated preselection result directly, then validates, notifies and commits.
 */
using System;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.LiftAndSlide;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Configuration;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Converter;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Commands;

public sealed class CreateLiftAndSlideConstructionCommand : IConstructionCommand
{
    private readonly LiftAndSlideVariant _liftAndSlideVariant;
    private readonly int _columns;
    private readonly Construction _construction;
    private readonly SystemContainer _systemContainer;
    private readonly int _rowSize;
    private readonly int _columnSize;
    private readonly bool _resetPayload;

    public CreateLiftAndSlideConstructionCommand(Construction construction, SystemContainer systemContainer, LiftAndSlideVariant liftAndSlideVariant, int rowSize, int columnSize, bool resetPayload)
    {
        _liftAndSlideVariant = liftAndSlideVariant ?? throw new ArgumentNullException(nameof(liftAndSlideVariant));
        // Integer division maps the variant's preselection columns to grid columns: 5 gives
        // (5-1)/2 = 2, and 6 also gives 2.
        _columns = (liftAndSlideVariant.PreselectionContainer.Columns - 1) / 2;
        _construction = construction ?? throw new ArgumentNullException(nameof(construction));
        _systemContainer = systemContainer ?? throw new ArgumentNullException(nameof(systemContainer));
        _rowSize = rowSize;
        _columnSize = columnSize;
        _resetPayload = resetPayload;
    }

    /// <summary>
    /// Requires an elevation payload whose system contains lift-and-slide, and always passes
    /// resetPayload as true, so Execute builds a fresh payload with empty external data.
    /// </summary>
    public static CreateLiftAndSlideConstructionCommand FromExisting(Construction construction, int rowSize, int columnSize)
    {
        if (construction == null) throw new ArgumentNullException(nameof(construction));
        // A missing payload is reported as ArgumentNullException named after ElevationGridPayload,
        // not after the parameter.
        var elevationGridPayload = construction.ElevationGridPayload ?? throw new ArgumentNullException(nameof(ElevationGridPayload));
        var suiteSuiteContent = elevationGridPayload.SystemContainer.Suite.Item.SuiteContent;
        
        if (!suiteSuiteContent.ContainsLiftAndSlide) throw new InvalidOperationException("Unable to create liftAndSlide from the construction when the current system doesn't include liftAndSlide.");

        var elevationIdentifierFactory = new ElevationIdentifierFactory();
        var preselectionContainer = PreselectionContainerConverter.ConvertToPreselection(construction);
        // The identifier generated from the construction's current state is the key used to find
        // the variant below.
        var returnId = elevationIdentifierFactory.GenerateIdentifierOfElevation(preselectionContainer, true);
            
        var liftAndSlideVariantFactory = new LiftAndSlideVariantFactory(elevationGridPayload.SystemContainer);
        // Variants from all groups are flattened, and the first one whose UniqueIdentifier equals
        // returnId wins; no match throws a general Exception.
        var liftAndSlideVariant = liftAndSlideVariantFactory.Generate(out _, out _)
            .SelectMany(group => group.LiftAndSlideVariants)
            .FirstOrDefault(variant => variant.UniqueIdentifier == returnId) ?? throw new Exception("Unable to detect current liftAndSlideVariant.");

        return new CreateLiftAndSlideConstructionCommand(construction, elevationGridPayload.SystemContainer, liftAndSlideVariant, rowSize, columnSize, true);
    }

    public ChangeInformationType Execute()
    {
        using (_construction.TransactionHandler.CreateScoped("NewElevation: LiftAndSlide"))
        {
            var fillingAssignment = _liftAndSlideVariant.FillingAssignment;

            var preselectionWorkloadFactory = PreselectionWorkloadFactory.CreateInstance(_construction, false);
            // The override mode is set before ConvertFromContainer, so the conversion of the
            // variant's container runs under ReplaceValues.
            preselectionWorkloadFactory.SetPreselectionOverrrideMode(PreselectionOverrrideMode.ReplaceValues);
            var preselectionWorkload = preselectionWorkloadFactory.ConvertFromContainer(_liftAndSlideVariant.PreselectionContainer);
            
            var preselectionConfigurations = new PreselectionConfigurations(preselectionWorkload).DefaultConfiguration();

            // Validation runs against this command's system and the variant's filling assignment.
            // Its output workload, returned through the out parameter, is what gets applied to the
            // construction further down.
            var preselectionValidator = new PreselectionValidator(_systemContainer, fillingAssignment);
            // This happens before any construction change in this scope, so a failure only
            // discards and logs.
            if (preselectionValidator.Execute(preselectionConfigurations, out var preselectionWorkloadContainer) == PreselectionResult.Failed)
            {
                _construction.TransactionHandler.Discard();
                LoggerSingleton.Instance.AddMessage("Unable to preselect.");
                return ChangeInformationType.Failed;
            }

            _construction.ColorSelection.SetIdenticalColors(_systemContainer.Suite.Item.Colors);
            // Each surface's color overrides are reset before the grid is rebuilt, matching the
            // color reset just above.
            foreach (var surface in _construction.RootGrid.Elements.OfType<Surface>())
            {
                surface.UpdatePayload<InsertionGridPayload>(payload => payload with { ColorOverrides = ColorOverrides.Default });
            }
            var elevationGridPayload = _construction.ElevationGridPayload;
            // Same rule as the plain elevation build: keep the payload's external data only when
            // one exists and _resetPayload is false.
            _construction.ElevationGridPayload = elevationGridPayload is not null && !_resetPayload
                ? elevationGridPayload with { FillingAssignment = fillingAssignment, SystemContainer = _systemContainer }
                : new ElevationGridPayload(_systemContainer, fillingAssignment, ExternalData.ElevationInformation.Empty, ExternalData.SillInformation.Empty,
                    ExternalData.WallInformation.Empty);

            var applicatorHelper = new ConstructionCommandHelper(_construction);
            // Lift-and-slide always has one row; only the column count comes from the variant.
            applicatorHelper.CreateGrid(1, _columns);

            _construction.Size[FieldDirection.AxisX].SetSizeAll(_columnSize);
            // Sizes are set before the preselection result is applied, so the applicator works on
            // a sized grid.
            _construction.Size[FieldDirection.AxisY].SetSizeAll(_rowSize);

            // Unlike the plain elevation, preselection is not run here again; the validated
            // workload is converted back to a container and written onto the construction.
            var preselectionContainer = PreselectionContainerConverter.ConvertFromWorkLoad(preselectionWorkloadContainer);
            PreselectionConstructionApplicator.ApplyToCurrentConstruction(_construction, preselectionContainer);
            
            // Constraints are checked after the preselection is applied, so the sizes it sets are
            // included.
            _construction.Size.ValidateConstraints();

            // Notification order matches the plain elevation build: elements, then grid creation,
            // system and filling, then Commit.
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
