/*
 * Applies grid-wide sizing operations to both axes of a field layout inside a pending transaction,
 * and reports which grid elements changed. The constructor builds one ConstructionSizeAxis per
 * direction over the same field provider and grid, so per-axis edits and the two-axis operations
 * here act on shared field state. Every mutating method first checks for a pending transaction,
 * then rewrites fields through the field provider, and finally sends one ChangedDistance
 * notification per affected element. ValidateConstraints derives each field's minimum size from
 * the section extents of the edges on its two bounding grid lines. RemoveConstraints drops those
 * minima and keeps the distances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Extensions;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
using Telmelia.BIM.ELLELIA.ConstructionModel.Transaction;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.Collections;

namespace Telmelia.BIM.ELLELIA.ConstructionModel;

public sealed class ConstructionSize
{
    /// <summary>
    /// Margin added on top of the two edge extents when ValidateConstraints computes a field's
    /// minimum size (see CreateConstrainedField).
    /// </summary>
    private const int DefaultConstraintSize = 100;

    private readonly TransactionHandler<ConstructionArgument> _transactionHandler;
    private readonly IReadableGrid _grid;
    private readonly FieldProvider _fieldProvider;

    /// <summary>
    /// Holds only the AxisX and AxisY entries built in the constructor.
    /// </summary>
    private readonly IReadOnlyDictionary<FieldDirection, ConstructionSizeAxis> _axis;

    public ConstructionSize(TransactionHandler<ConstructionArgument> transactionHandler,
        IReadableGrid grid,
        FieldProvider fieldProvider)
    {
        _transactionHandler = transactionHandler ?? throw new ArgumentNullException(nameof(transactionHandler));
        _grid = grid ?? throw new ArgumentNullException(nameof(grid));
        _fieldProvider = fieldProvider ?? throw new ArgumentNullException(nameof(fieldProvider));

        _axis = new Dictionary<FieldDirection, ConstructionSizeAxis>
        {
            { FieldDirection.AxisX, new ConstructionSizeAxis(transactionHandler, _grid, _fieldProvider, FieldDirection.AxisX) },
            { FieldDirection.AxisY, new ConstructionSizeAxis(transactionHandler, _grid, _fieldProvider, FieldDirection.AxisY) },
        };
    }

    /// <summary>
    /// Looking up a direction other than AxisX or AxisY throws KeyNotFoundException from the
    /// dictionary.
    /// </summary>
    public ConstructionSizeAxis this[FieldDirection fieldDirection] => _axis[fieldDirection];

    /// <summary>
    /// Resizes both axes to the given field counts, filling any new fields with an unrestricted
    /// field of defaultFieldLength. It then notifies every grid element, rather than only those
    /// near the changed range.
    /// </summary>
    public void SetLength(System.Drawing.Point updatedLength, int defaultFieldLength)
    {
        // Both range checks run before the transaction check and before any change, so a rejected
        // length leaves the fields untouched. A count equal to CacheLength is still accepted.
        if (updatedLength.X < 0 || updatedLength.Y < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(updatedLength), updatedLength, null);
        }

        if (updatedLength.X > _fieldProvider[FieldDirection.AxisX].CacheLength
            || updatedLength.Y > _fieldProvider[FieldDirection.AxisY].CacheLength)
        {
            throw new ArgumentOutOfRangeException(nameof(updatedLength), updatedLength, null);
        }

        _transactionHandler.RequirePending();

        // A single field value serves as the fill for both axes.
        var defaultNewField = Field.CreateUnrestricted(defaultFieldLength);
        _fieldProvider[FieldDirection.AxisX].SetLength(updatedLength.X, defaultNewField);
        _fieldProvider[FieldDirection.AxisY].SetLength(updatedLength.Y, defaultNewField);
        foreach (var gridElement in _grid.Elements)
        {
            _transactionHandler.Notify(new ConstructionArgument(ConstructionNotification.ChangedDistance, gridElement));
        }
    }

    /// <summary>
    /// Passes keepUsedFields to both axes unchanged and, like SetLength, notifies every grid
    /// element instead of working out which ones moved.
    /// </summary>
    public void ResetFields(bool keepUsedFields)
    {
        _transactionHandler.RequirePending();

        _fieldProvider[FieldDirection.AxisX].ResetFields(keepUsedFields);
        _fieldProvider[FieldDirection.AxisY].ResetFields(keepUsedFields);
        foreach (var gridElement in _grid.Elements)
        {
            _transactionHandler.Notify(new ConstructionArgument(ConstructionNotification.ChangedDistance, gridElement));
        }
    }

    public FieldAbsolutes CalculateAbsolutes() => _fieldProvider.CalculateAbsolutes();

    /// <summary>
    /// Replaces every field on both axes with an unrestricted field of the same distance. The
    /// minimum sizes set by ValidateConstraints are dropped while the layout keeps its current
    /// distances.
    /// </summary>
    public ConstructionResizeResult RemoveConstraints()
    {
        _transactionHandler.RequirePending();

        var updatedFieldsX = _fieldProvider[FieldDirection.AxisX].UpdateAllFields(
            (_, field) => Field.CreateUnrestricted(field.Distance));
        var updatedFieldsY = _fieldProvider[FieldDirection.AxisY].UpdateAllFields(
            (_, field) => Field.CreateUnrestricted(field.Distance));

        return ApplyUpdateFields(updatedFieldsX, updatedFieldsY);
    }

    public ConstructionResizeResult ValidateConstraints()
    {
        _transactionHandler.RequirePending();

        var constrainsAxisX = CreateConstraints(_grid, Alignment.Horizontal); // Min and Max axis X for grid elements horizontal     
        var updatedFieldsX = _fieldProvider[FieldDirection.AxisX].UpdateAllFields(
            (index, field) =>
            {
                // Zero is used when no edge sits on a bounding line, so a field without edges
                // still gets the 100 margin as its minimum.
                var constraintLeft = 0;
                if (constrainsAxisX.TryGetValue(index, out var leftConstraint))
                {
                    constraintLeft = leftConstraint.Max(constraintValue => constraintValue.Right);
                }

                var constraintRight = 0;
                if (constrainsAxisX.TryGetValue(index + 1, out var rightConstraint))
                {
                    constraintRight = rightConstraint.Max(constraintValue => constraintValue.Left);
                }

                return CreateConstrainedField(constraintLeft, constraintRight, field);
            });

        // The Y pass works the same way over Y grid-line indices, but takes Left from the line
        // before the field and Right from the line after it.
        var constrainsAxisY = CreateConstraints(_grid, Alignment.Vertical); // Min and Max axis Y for grid elements vertical
        var updatedFieldsY = _fieldProvider[FieldDirection.AxisY].UpdateAllFields(
            (index, field) =>
            {
                var constraintTop = 0;
                if (constrainsAxisY.TryGetValue(index, out var topConstraint))
                {
                    constraintTop = topConstraint.Max(constraintValue => constraintValue.Left);
                }

                var constraintBottom = 0;
                if (constrainsAxisY.TryGetValue(index + 1, out var bottomConstraint))
                {
                    constraintBottom = bottomConstraint.Max(constraintValue => constraintValue.Right);
                }

                return CreateConstrainedField(constraintTop, constraintBottom, field);
            });

        return ApplyUpdateFields(updatedFieldsX, updatedFieldsY);
    }

    /// <summary>
    /// Collects the indices whose distance actually changed on each axis and maps them to grid
    /// elements through the two axis views. Each element is notified once even when both axes touch
    /// it, and the result pairs the changed indices with the element list.
    /// </summary>
    private ConstructionResizeResult ApplyUpdateFields(
        IReadOnlyList<UpdatedField> updatedFieldsX,
        IReadOnlyList<UpdatedField> updatedFieldsY)
    {
        _transactionHandler.RequirePending();

        var updatedFields = ConstructionResizeResult.CreateEmptyFields();
        var updatedLocationsX = updatedFieldsX
            .Where(updatedField => updatedField.ChangedDistance)
            .Select(updatedField => updatedField.Index)
            .Distinct()
            .ToList();
        updatedFields[FieldDirection.AxisX] = updatedLocationsX;
        var updatedLocationsY = updatedFieldsY
            .Where(updatedField => updatedField.ChangedDistance)
            .Select(updatedField => updatedField.Index)
            .Distinct()
            .ToList();
        updatedFields[FieldDirection.AxisY] = updatedLocationsY;
        // Distinct merges elements found by both axes, so an element touched on X and Y is
        // notified only once.
        var affectedElements = Enumerable.Empty<IReadableGridElement>()
            .Concat(_axis[FieldDirection.AxisX].GetAffectedElements(updatedLocationsX))
            .Concat(_axis[FieldDirection.AxisY].GetAffectedElements(updatedLocationsY))
            .Distinct()
            .ToList();
        foreach (var element in affectedElements)
        {
            _transactionHandler.Notify(new ConstructionArgument(ConstructionNotification.ChangedDistance, element));
        }

        return new ConstructionResizeResult(updatedFields, affectedElements);
    }

    /// <summary>
    /// Builds a map from grid-line index to the set of (Side1 maximum, Side2 maximum) extents of
    /// the crossing edges on that line. Equal extent pairs on one line are stored once, which does
    /// not change the Max taken later.
    /// </summary>
    private static Dictionary<int, HashSet<(int Left, int Right)>> CreateConstraints(IReadableGrid grid, Alignment alignment)
    {
        var constraints = new Dictionary<int, HashSet<(int Left, int Right)>>();
        foreach (var element in grid.Elements.OfType<Edge>())
        {
            // The constraints name the edges by the axis they constrain (Horizontal: the edges on
            // the X grid lines), which is the crossing direction of the edges' own alignment.
            if (element.GetAlignment() == alignment)
            {
                continue;
            }

            int elementField;
            switch (alignment)
            {
                case Alignment.Horizontal:
                    elementField = element.StartNode.X;
                    break;
                case Alignment.Vertical:
                    elementField = element.StartNode.Y;
                    break;
                // Any other alignment yields no line index, so the edge is skipped.
                default:
                    continue;
            }

            // Each crossing edge is expected to carry a SectionGridPayload. Both extents are cast
            // to int to match the integer field sizes.
            var payload = element.GetPayload<SectionGridPayload>();
            var left = payload.SectionInstance.Side1.GetRange().Maximum;
            var right = payload.SectionInstance.Side2.GetRange().Maximum;
            constraints.AddNested(elementField, ((int)left, (int)right));
        }

        return constraints;
    }

    /// <summary>
    /// Returns a field whose constraint is left + right + 100, with the distance raised to that
    /// value when smaller and otherwise kept. Example: left 30, right 40 and distance 150 give
    /// distance 170 with constraint 170, while distance 200 stays 200 with constraint 170.
    /// </summary>
    private static Field CreateConstrainedField(int constraintLeft, int constraintRight, Field field)
    {
        var unconstrainedSizes = constraintLeft + constraintRight + DefaultConstraintSize;
        return new Field(unconstrainedSizes > field.Distance ? unconstrainedSizes : field.Distance, unconstrainedSizes);
    }
}

/// <summary>
/// Returns the new distance for the field at index; ConstructionSizeAxis.UpdateFields keeps that
/// field's existing constraint.
/// </summary>
public delegate int ConstructionSizeCallback(int index, Field field);
