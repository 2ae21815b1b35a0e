/*
 * Enables a ribbon button only when more than one surface is selected, no edge of those surfaces
 * has a section with DoubleCasement above zero, and the suite content does not contain
 * lift-and-slide. A click merges the selected surfaces with a MergeConstructionCommand. The enable
 * check and the click both read the selection through GetSurfaces, so they filter the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel.Commands;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.Shared.Translations;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Ribbon;
using Telmelia.Framework.Translation;
using StatusType = Telmelia.BIM.ELLELIA.ElevationModel.Status.StatusType;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller.Ribbon
{
    public sealed class ConnectInsertionRibbonController : RibbonController<RibbonButtonViewModel>
    {
        /// <inheritdoc />
        public ConnectInsertionRibbonController(RibbonControllerContent content, RibbonButtonViewModel control)
            : base(content, control)
        {
        }

        /// <inheritdoc />
        protected override void OnRecreateControlContent(RibbonRecreationData recreationData)
        {
            // Nothing to do
        }

        /// <inheritdoc />
        protected override void OnUpdateControlContent()
        {
            var surfaces = GetSurfaces();
            // One qualifying edge on any selected surface is enough to disable the button.
            var hasEdges = surfaces.SelectMany(insertion => insertion.Edges).Any(edge => edge.GetSection().Section.DoubleCasement > 0);
            var containsElevator = Content.Construction.ElevationGridPayload.SystemContainer.Suite.Item.SuiteContent.ContainsLiftAndSlide;
            // Example: two surfaces, no double-casement edges and no lift-and-slide give enabled;
            // one surface alone gives disabled.
            Control.IsEnabled.Value = surfaces.Count > 1 && !hasEdges && !containsElevator;
        }

        /// <inheritdoc />
        protected override void OnRegisterControlEvents()
        {
            Control.Clicked.OnExecute += OnExecuteClicked;
        }

        /// <inheritdoc />
        protected override void OnUnregisterControlEvents()
        {
            // Removing the handler added in registration keeps a later re-registration from firing
            // OnExecuteClicked twice per click.
            Control.Clicked.OnExecute -= OnExecuteClicked;
        }

        /// <summary>
        /// Called when the "Clicked" event was handled
        /// and  the "Execute" method was called
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event handler arguments</param>
        private void OnExecuteClicked(object? sender, EventArgs e)
        {
            var surfaces = GetSurfaces();
            // Keeps the index-from-end on the next line from running on an empty list.
            if (surfaces.Count <= 0)
            {
                return;
            }

            // The sash type passed to the command comes from the last surface in the selection
            // order.
            var firstSurface = surfaces[^1].GetSashType();
            var command = new MergeConstructionCommand(Content.Construction, surfaces, firstSurface);
            CallOnEvaluateConstruction(command, new TranslatedText(() => GlobalTranslation.Instance.Tx("Einsätze verbunden", 900, 184)));
        }

        /// <summary>
        /// Gets surfaces of the selected ui elements
        /// </summary>
        /// <returns>The surfaces</returns>
        private List<Surface> GetSurfaces()
        {
            // Only FillingElement selections count; other selected elements contribute no
            // surfaces.
            return Content.StatusHandler.Get(StatusType.Selected).OfType<FillingElement>().GetAffectedData<Surface>();
        }
    }
}
