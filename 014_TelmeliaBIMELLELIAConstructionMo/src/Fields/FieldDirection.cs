namespace Telmelia.BIM.ELLELIA.ConstructionModel.Fields
{
    /// <summary>
    /// Axis along which a field runs.
    /// </summary>
    public enum FieldDirection
    {
        AxisX,
        AxisY
    }
}
