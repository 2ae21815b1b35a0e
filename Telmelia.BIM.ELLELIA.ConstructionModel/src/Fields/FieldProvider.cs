/*
 * Owns one FieldAxis per direction, X and Y, each with the same cache length, and joins their
 * running positions into a FieldAbsolutes.
 */
using System.Collections.Generic;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Fields;

public sealed class FieldProvider
{
    private readonly IReadOnlyDictionary<FieldDirection, FieldAxis> _axis;

    public FieldProvider(int cacheLength)
    {
        _axis = new Dictionary<FieldDirection, FieldAxis>
        {
            { FieldDirection.AxisX, new FieldAxis(cacheLength) },
            { FieldDirection.AxisY, new FieldAxis(cacheLength) }
        };
    }

    /// <summary>
    /// Any direction other than AxisX or AxisY is not in the dictionary, so the lookup throws
    /// KeyNotFoundException.
    /// </summary>
    public FieldAxis this[FieldDirection fieldDirection] => _axis[fieldDirection];

    public FieldAbsolutes CalculateAbsolutes()
    {
        int[] valuesX = _axis[FieldDirection.AxisX].CalculateAbsolutes();
        int[] valuesY = _axis[FieldDirection.AxisY].CalculateAbsolutes();

        return new FieldAbsolutes(valuesX, valuesY);
    }
}
