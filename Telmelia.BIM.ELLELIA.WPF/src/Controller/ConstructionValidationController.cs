/*
 * Runs a consistency check over a construction and reports the outcome to the user.
 * CheckConstruction walks every Edge in the root grid and compares each side's surface sash type
 * with its section side. It also flags edges that are too long, then runs the preselection
 * validator over the construction's elevation payload. All findings collect in one StringBuilder,
 * and its length alone decides between logging a failure report and showing a passed message.
 */
using System;
using System.Linq;
using System.Numerics;
using System.Text;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Configuration;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Converter;
using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;
using Telmelia.BIM.ELLELIA.Database.Helper;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.Logging;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller
{
    public sealed class ConstructionValidationController
    {
        public ConstructionValidationController(Construction construction)
        {
            _construction = construction ?? throw new ArgumentNullException(nameof(construction));
        }
        
        public void CheckConstruction()
        {
            var sb = new StringBuilder();
            // Only elements of type Edge are checked; every other element of the root grid is
            // skipped.
            foreach (var edge in _construction.RootGrid.Elements.OfType<Edge>())
            {
                if (!InsertionSideValid(edge.SurfaceSide1, edge.GetSection().Side1))
                {
                    sb.Append($"Element: Invalid {nameof(Edge)} side 1 ({edge.StartNode}) ({edge.EndNode}) {Environment.NewLine}");
                }
                if (!InsertionSideValid(edge.SurfaceSide2, edge.GetSection().Side2))
                {
                    sb.Append($"Element: Invalid {nameof(Edge)} side 2 ({edge.StartNode}) ({edge.EndNode}) {Environment.NewLine}");
                }
                // Only X and Y of the two nodes enter the length. For example, nodes at (0,0) and
                // (1.2,1.6) give 2.0, which is reported because the bound is inclusive.
                var vector = new Vector2(edge.EndNode.X, edge.EndNode.Y) - new Vector2(edge.StartNode.X, edge.StartNode.Y);
                var length = vector.Length();
                if (length >= 2.0)
                {
                    sb.Append($"Element: Invalid {nameof(Edge)} relative length of {length} ({edge.StartNode}) ({edge.EndNode}) {Environment.NewLine}");
                }
            }

            // The preselection is validated against the default configuration taken from a
            // workload created for this construction. The out value of Execute is discarded, so
            // only the returned result code matters.
            var configurations = new PreselectionConfigurations(PreselectionWorkloadFactory.CreateInstance(_construction, false).Create())
                .DefaultConfiguration();
            var payload = _construction.ElevationGridPayload;
            var preselectionValidator = new PreselectionValidator(payload.SystemContainer, payload.FillingAssignment);
            switch (preselectionValidator.Execute(configurations, out _))
            {
                case PreselectionResult.PreselectionChangedConstruction:
                    sb.Append($"Preselection: Tried to change the current construction!{Environment.NewLine}");
                    break;
                case PreselectionResult.CouldNotValidateConstruction:
                    sb.Append($"Preselection: Could not validate the current construction!{Environment.NewLine}");
                    break;
                // Any other result adds nothing to the report, so it counts as a pass.
                default:
                    break;
            }
            // An empty builder means neither the edge loop nor the preselection switch added a
            // message.
            if (sb.Length > 0)
            {
                LoggerSingleton.Instance.AddMessage($"Test Result:{Environment.NewLine}{sb}");
                CustomMessageBox.Show("Test failed. See log for further informations.", string.Empty);
            }
            else
            {
                CustomMessageBox.Show("Test passed.", string.Empty);
            }
        }

        // private
        
        private static bool InsertionSideValid(Surface? surface, SectionSide side)
        {
            // A missing surface is compared as SashType.Unknown, so a side without a surface is
            // valid only when its section side holds the database form of Unknown.
            return side.Sashtype == (surface?.GetSashType() ?? SashType.Unknown).AsDataBaseType();
        }
        
        // fields
        
        private readonly Construction _construction;
    }
}
