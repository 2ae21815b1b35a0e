/*
 * Holds the glazing attributes of a graph node as plain settable properties with no behaviour of
 * their own. String members start as empty strings, IsTransparent starts as true, and numeric
 * members start at zero, so an unfilled instance has no null strings.
 */
using System.Collections.Generic;
using Telmelia.BIM.Shared.LogiKal;
using Telmelia.BIM.Shared.NonUi.Commands;

namespace Telmelia.BIM.Gdx.Construction
{
    public sealed class Glass : NodePayload
    {
        public string TypeName { get; set; } = string.Empty;
        public bool IsTransparent { get; set; } = true;
        public double Thickness { get; set; }
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Should contain value from the enumeration
        /// </summary>
        /// <see cref="PaneSpecialGlass"/>
        /// <returns>Contains empty string if it is a not a special type.</returns>
        public string InnerSpecialGlassName { get; set; } = string.Empty;
        public string OuterSpecialGlassName { get; set; } = string.Empty;

        public string InnerPaneType { get; set; } = string.Empty;
        public double InsidePaneThickness { get; set; }
        public string MiddlePaneType { get; set; } = string.Empty;
        public double CenterPaneThickness { get; set; }
        public string OuterPaneType { get; set; } = string.Empty;
        public double OutsidePaneThickness { get; set; }

        /// <summary>
        /// Unlike the string members this list has no initializer, so it stays null until a caller
        /// assigns it; readers must handle null as well as empty.
        /// </summary>
        public IReadOnlyList<PaneInformation> PaneInformations { get; set; }

        public double Space1 { get; set; }
        public double Space2 { get; set; }

        public LogiKalFillingType Type { get; set; }
        
        public string Description1 { get; set; } = string.Empty;
        public string Description2 { get; set; } = string.Empty;
        public string NameOnElevation { get; set; } = string.Empty;
        public string Category { get; set; } = string.Empty;

        public bool IsStepGlass { get; set; }

        /// <summary>
        /// Nothing in this class ties StepGlassSide to IsStepGlass; both are set independently, so
        /// a side may be present while IsStepGlass is false.
        /// </summary>
        public string StepGlassSide { get; set; } = string.Empty;
    }
}
