using System.Collections.Generic;
using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.FenestrationElements;
using Telmelia.BIM.Revit.Core.Worker;
using Telmelia.BIM.Revit.FamilyGeneration.Placement;
using Telmelia.BIM.Revit.FamilyGeneration.WorkLoads;

namespace Telmelia.BIM.Revit.FamilyGeneration
{
    /// <summary>
    /// What a job wants generated for one elevation: the family types it needs, the types the new ones replace,
    /// and how each new type gets into the model.
    /// </summary>
    public interface IElevationWorkProvider
    {
        ElevationModel Elevation { get; }

        ElevationWorkSettings ElevationWorkSettings { get; }

        /// <summary>The family types the generated ones supersede (read before anything is generated).</summary>
        IEnumerable<FenestrationElement<FamilySymbol>> GetDeprecatedElements();

        /// <summary>One family type is generated per (distinct) requirement.</summary>
        IEnumerable<ElevationWorkRequirement> GetRequirements();

        /// <summary>How the generated <paramref name="familySymbol"/> is placed; messages go to <paramref name="workUnitMessenger"/>.</summary>
        IEnumerable<PlacementAction> GetPlacementActions(FamilySymbol familySymbol, WorkUnitMessenger workUnitMessenger);
    }
}
