namespace Telmelia.BIM.ELLELIA.Database.Model
{
    /// <summary>
    /// The name 023 (InsertionTypeRibbonController) uses for the values of <see cref="Section.DoubleCasement"/>;
    /// see <see cref="DoubleCasementUsageType"/>.
    /// </summary>
    public static class CasementType
    {
        public const int No = DoubleCasementUsageType.None;
    }
}
