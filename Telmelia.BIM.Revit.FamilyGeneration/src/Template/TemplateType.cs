namespace Telmelia.BIM.Revit.FamilyGeneration.Template
{
    /// <summary>The family template a family is generated from; it decides what hosts the family.</summary>
    public enum TemplateType
    {
        /// <summary>A free-standing metric family (no host).</summary>
        TemplateMetric,

        /// <summary>A metric window family that sits in a wall and cuts it.</summary>
        WindowWall,
    }
}
