namespace Telmelia.BIM.ELLELIA.ConstructionModel.Fields
{
    /// <summary>
    /// Axis along which a field runs.
    /// </summary>
    public enum FieldDirection
    {
        AxisX,
        AxisY,

        // The callers name the axes in several ways: X, Horizontal, Width and East run along
        // AxisX; Y, Vertical and Height along AxisY.
        X = AxisX,
        Horizontal = AxisX,
        Width = AxisX,
        East = AxisX,
        Y = AxisY,
        Vertical = AxisY,
        Height = AxisY
    }
}
