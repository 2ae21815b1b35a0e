using System;
using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.Worker;

namespace Telmelia.BIM.Revit.FamilyGeneration.WorkLoads
{
    /// <summary>
    /// The work of generating one family type for one requirement of an elevation, handed from work unit to work
    /// unit: what to generate, and what has been made so far (the family document, then the family symbol).
    /// </summary>
    public sealed class ElevationWorkLoad : WorkLoad
    {
        public ElevationWorkLoad(ElevationModel elevation, ElevationWorkSettings workSettings, ElevationWorkRequirement requirement,
            EnvironmentSettings settings, Guid configurationKey, string timeStamp, string draftingViewIdentifier)
        {
            Elevation = elevation ?? throw new ArgumentNullException(nameof(elevation));
            WorkSettings = workSettings ?? throw new ArgumentNullException(nameof(workSettings));
            Requirement = requirement ?? throw new ArgumentNullException(nameof(requirement));
            Settings = settings ?? throw new ArgumentNullException(nameof(settings));
            ConfigurationKey = configurationKey;
            TimeStamp = timeStamp ?? throw new ArgumentNullException(nameof(timeStamp));
            DraftingViewIdentifier = draftingViewIdentifier ?? string.Empty;
        }

        public ElevationModel Elevation { get; }

        public ElevationWorkSettings WorkSettings { get; }

        public ElevationWorkRequirement Requirement { get; }

        public EnvironmentSettings Settings { get; }

        /// <summary>The plug-in configuration the family is made for (kept in the family).</summary>
        public Guid ConfigurationKey { get; }

        /// <summary>When the generation ran (sortable text); the newest family of an elevation has the greatest.</summary>
        public string TimeStamp { get; }

        public string DraftingViewIdentifier { get; }

        /// <summary>The family being built (set by the first unit, closed by the last).</summary>
        public Document FamilyDocument { get; set; }

        /// <summary>The generated type in the project (the result).</summary>
        public FamilySymbol FamilySymbol { get; set; }
    }

    /// <summary>The project document the families are generated into.</summary>
    public sealed class ElevationWorkTarget : WorkTarget
    {
        public ElevationWorkTarget(Document document)
        {
            Document = document ?? throw new ArgumentNullException(nameof(document));
        }

        public Document Document { get; }
    }
}
