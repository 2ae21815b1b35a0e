/*
 * Holds the fields along one axis in a fixed-size array of nullable slots, of which only the first
 * CurrentLength are in use. SetLength grows or shrinks that used prefix and fills empty slots.
 * UpdateFields changes fields through a callback and reports the changes, and CalculateAbsolutes
 * turns the distances into running positions. Slots past the used prefix keep their old values
 * until ResetFields clears them, so a later SetLength can bring them back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Fields;

public sealed class FieldAxis : IEnumerable<Field>
{
    /// <summary>
    /// Null marks a slot that was never filled or has been cleared; reading a null slot inside the
    /// used prefix throws.
    /// </summary>
    private readonly Field?[] _fields;

    private int _currentLength;

    public FieldAxis(int cacheLength)
    {
        if (cacheLength < 0)
            throw new ArgumentOutOfRangeException(nameof(cacheLength));

        _fields = new Field?[cacheLength];
    }

    public void SetLength(int updatedLength, Field defaultValue)
    {
        if (updatedLength < 0)
            throw new ArgumentOutOfRangeException(nameof(updatedLength), updatedLength, null);

        if (updatedLength > _fields.Length)
            throw new ArgumentOutOfRangeException(nameof(updatedLength), updatedLength, null);

        if (!defaultValue.IsValid())
            throw new ArgumentException(nameof(defaultValue));

        // Existing values are kept and only null slots in the new prefix receive the default, so
        // shrinking and then growing restores earlier fields.
        _currentLength = updatedLength;

        for (int i = 0; i < _currentLength; i++)
            _fields[i] = _fields[i] ?? defaultValue;
    }

    /// <summary>
    /// With keepUsedFields false the used length drops to zero first, so every slot is cleared.
    /// </summary>
    public void ResetFields(bool keepUsedFields)
    {
        if (!keepUsedFields)
            _currentLength = 0;

        for (int i = _currentLength; i < _fields.Length; i++)
            _fields[i] = null;
    }

    /// <summary>
    /// Running sums of distances with a leading zero, one entry more than there are fields:
    /// distances 3 and 5 give [0, 3, 8].
    /// </summary>
    public int[] CalculateAbsolutes()
    {
        int[] absolutes = new int[_currentLength + 1];

        for (var index = 0; index < _currentLength; index++) {
            Field? fieldStart = _fields[index];

            if (fieldStart == null)
                throw new InvalidOperationException("Nulled Field.");

            int fieldStartLength = fieldStart.Value.Distance;

            absolutes[index + 1] = absolutes[index] + fieldStartLength;
        }

        return absolutes;
    }

    public IReadOnlyList<UpdatedField> UpdateAllFields(UpdateFieldCallback updateFieldCallback)
    {
        if (updateFieldCallback == null)
            throw new ArgumentNullException(nameof(updateFieldCallback));

        int[] indices = Enumerable.Range(0, _currentLength).ToArray();
        return UpdateFields(updateFieldCallback, indices);
    }

    public IReadOnlyList<UpdatedField> UpdateFields(UpdateFieldCallback updateFieldCallback, params int[] indices)
    {
        if (updateFieldCallback == null)
            throw new ArgumentNullException(nameof(updateFieldCallback));

        if (indices == null)
            throw new ArgumentNullException(nameof(indices));

        // Every callback result is checked before any slot is written, so an invalid result or a
        // bad index leaves the axis unchanged, and each callback sees the values from before this
        // call. Duplicate indices are handled once, and unchanged results are left out of the
        // returned list.
        var updatedFields = new List<UpdatedField>();

        foreach (int index in indices.Distinct()) {
            Field previous = this[index];
            Field updated = updateFieldCallback(index, previous);

            if (!updated.IsValid()) throw new InvalidOperationException("Invalid Field.");
            if (previous.Equals(updated)) continue;

            updatedFields.Add(new UpdatedField(index, previous, updated));
        }

        foreach (UpdatedField updatedField in updatedFields)
            _fields[updatedField.Index] = updatedField.Updated;

        return updatedFields;
    }

    public int CurrentLength => _currentLength;
    public int CacheLength => _fields.Length;

    public Field? TryGetField(int index)
    {
        return index >= 0 && index < _currentLength ? _fields[index] : null;
    }

    public Field this[int index]
    {
        get {
            if (index < 0)
                throw new ArgumentOutOfRangeException(nameof(index), index, null);

            if (index >= _currentLength)
                throw new ArgumentOutOfRangeException(nameof(index), index, null);

            Field? field = _fields[index];
            if (field == null)
                throw new InvalidOperationException("Nulled Field.");

            return field.Value;
        }
    }

    public IEnumerator<Field> GetEnumerator()
    {
        return _fields.Take(_currentLength).Select(field => {
            if (field == null)
                throw new InvalidOperationException("Nulled Field.");

            return field.Value;
        }).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
