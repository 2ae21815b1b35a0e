namespace Telmelia.BIM.ELLELIA.Database.Model
{
    /// <summary>
    /// Values of <see cref="Section.DoubleCasement"/>, which the database stores as a number: 0 is no
    /// double casement, 1 and 2 name the side that carries it (see SectionInstance.InstanceDoubleCasementSide).
    /// </summary>
    public static class DoubleCasementUsageType
    {
        public const int None = 0;
    }
}
