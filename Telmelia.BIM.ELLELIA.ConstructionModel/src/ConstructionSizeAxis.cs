/*
 * Gives a view of one direction of the shared field provider. Reads pass straight through to the
 * provider, and updates replace field distances through a callback while keeping each field's
 * constraint. After an update, the indices whose distance changed are turned into the grid
 * elements that have a node on a bounding grid line of those fields. Each such element receives a
 * ChangedDistance notification within the pending transaction. ConstructionSize creates one
 * instance per axis and reuses GetAffectedElements for its two-axis operations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Transaction;

namespace Telmelia.BIM.ELLELIA.ConstructionModel;

public sealed class ConstructionSizeAxis : IEnumerable<Field>
{
    private readonly TransactionHandler<ConstructionArgument> _transactionHandler;
    private readonly IReadableGrid _grid;
    private readonly FieldProvider _fieldProvider;
    private readonly FieldDirection _fieldDirection;

    public ConstructionSizeAxis(
        TransactionHandler<ConstructionArgument> transactionHandler,
        IReadableGrid grid,
        FieldProvider fieldProvider,
        FieldDirection fieldDirection)
    {
        _transactionHandler = transactionHandler ?? throw new ArgumentNullException(nameof(transactionHandler));
        _grid = grid ?? throw new ArgumentNullException(nameof(grid));
        _fieldProvider = fieldProvider ?? throw new ArgumentNullException(nameof(fieldProvider));
        _fieldDirection = fieldDirection;
    }

    /// <summary>
    /// The current number of fields in this axis
    /// </summary>
    public int CurrentLength => _fieldProvider[_fieldDirection].CurrentLength;

    /// <summary>
    /// The maximum number of fields in this axis
    /// </summary>
    public int CacheLength => _fieldProvider[_fieldDirection].CacheLength;

    public Field? TryGetField(int index) => _fieldProvider[_fieldDirection].TryGetField(index);

    public Field this[int index] => _fieldProvider[_fieldDirection][index];

    /// <summary>
    /// Sets the field size for all fields.
    /// </summary>
    public ConstructionResizeResult SetSizeAll(int fieldSize) => UpdateAllFields((_, _) => fieldSize);

    /// <summary>
    /// Enumerates and update all the updatable constraints by the given callback.
    /// </summary>
    public ConstructionResizeResult UpdateAllFields(ConstructionSizeCallback constructionSizeCallback)
    {
        // Covers indices 0 to CurrentLength - 1 as read at call time; with zero fields the
        // location list is empty.
        return UpdateFields(constructionSizeCallback ?? throw new ArgumentNullException(nameof(constructionSizeCallback)),
            Enumerable.Range(0, _fieldProvider[_fieldDirection].CurrentLength).ToArray());
    }

    public ConstructionResizeResult UpdateFields(ConstructionSizeCallback constructionSizeCallback, params int[] locations)
    {
        if (constructionSizeCallback == null)
        {
            throw new ArgumentNullException(nameof(constructionSizeCallback));
        }

        if (locations == null)
        {
            throw new ArgumentNullException(nameof(locations));
        }

        _transactionHandler.RequirePending();

        // Only the distance comes from the callback; the constraint is copied unchanged from the
        // old field.
        var updatedFields = _fieldProvider[_fieldDirection].UpdateFields(
            (index, field) => new Field(constructionSizeCallback(index, field), field.Constraint),
            locations);
        return ApplyUpdateFields(updatedFields);
    }

    public int GetFlattenedLocation(Point location)
    {
        // Picks the node coordinate along this axis, which is the grid-line index the node lies
        // on.
        return _fieldDirection switch
        {
            FieldDirection.AxisX => location.X,
            FieldDirection.AxisY => location.Y,
            _ => throw new ArgumentOutOfRangeException(nameof(_fieldDirection), _fieldDirection, null)
        };
    }

    /// <summary>
    /// Field i lies between grid lines i and i+1, so an element is affected when any of its nodes
    /// sits on line f or f+1 for a changed field f. Example: with fields [3], nodes at X 3 or 4
    /// match on the X axis, while a node at 5 does not.
    /// </summary>
    public IReadOnlyList<IReadableGridElement> GetAffectedElements(IReadOnlyList<int> fields)
    {
        if (fields == null)
        {
            throw new ArgumentNullException(nameof(fields));
        }

        var gridElements = new List<IReadableGridElement>();
        foreach (var gridElement in _grid.Elements)
        {
            foreach (var location in gridElement.GetNodes().Select(GetFlattenedLocation))
            {
                if (fields.Any(@field => @field == location || @field == location - 1))
                {
                    gridElements.Add(gridElement);
                    // Stops at the first matching node, so each element is added at most once.
                    break;
                }
            }
        }

        return gridElements;
    }

    /// <summary>
    /// Only this axis's entry of the result is filled; the other direction keeps what
    /// CreateEmptyFields put there. Fields whose distance did not change are left out, so a
    /// callback that returns the old size notifies no element.
    /// </summary>
    private ConstructionResizeResult ApplyUpdateFields(IReadOnlyList<UpdatedField> updatedFields)
    {
        _transactionHandler.RequirePending();

        var changedFields = ConstructionResizeResult.CreateEmptyFields();
        var updatedLocations = updatedFields
            .Where(updatedField => updatedField.ChangedDistance)
            .Select(updatedField => updatedField.Index)
            .Distinct()
            .ToList();
        changedFields[_fieldDirection] = updatedLocations;
        var affectedElements = GetAffectedElements(updatedLocations)
            .Distinct()
            .ToList();
        foreach (var element in affectedElements)
        {
            _transactionHandler.Notify(new ConstructionArgument(ConstructionNotification.ChangedDistance, element));
        }

        return new ConstructionResizeResult(changedFields, affectedElements);
    }

    /// <summary>
    /// Enumerates this direction's fields in the provider's order.
    /// </summary>
    public IEnumerator<Field> GetEnumerator() => _fieldProvider[_fieldDirection].GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
