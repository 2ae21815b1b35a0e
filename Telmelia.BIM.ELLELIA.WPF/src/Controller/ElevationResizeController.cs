/*
 * Moves an elevation's grid lines by a dragged distance. TryResize maps the selected profile edges
 * to grid locations for each width or height direction. For each direction it builds a map of
 * field index to size change according to the resize mode, checks every change against the field's
 * constraint, and applies the map in one update. Moves of the zero line are summed into an offset
 * returned to the caller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller
{
	public sealed class ElevationResizeController
	{
		public ElevationResizeController(Construction construction)
		{
			this._construction = ((construction != null) ? construction : throw new ArgumentNullException("construction"));
		}
		public bool TryResize(IReadOnlyCollection<ProfileElement> profileElements, Point travelDistance, ElevationResizeType resizeType, out Vector2 totalZeroOffset)
		{
			if (profileElements == null)
			{
				throw new ArgumentNullException("profileElements");
			}
			totalZeroOffset = Vector2.Zero;
			this._construction.TransactionHandler.RequirePending();
			Dictionary<FieldDirection, HashSet<int>> fieldsByDirection = ElevationResizeController.GetUpdateFieldsByDirection(profileElements);
			// Returns false only when no edge gave a location; otherwise it returns true even if
			// every axis fails its constraint check.
			if (fieldsByDirection.Count == 0)
			{
				return false;
			}
			foreach (KeyValuePair<FieldDirection, HashSet<int>> directionFields in fieldsByDirection)
			{
				ConstructionSizeAxis sizeAxis = this._construction.Size[directionFields.Key];
				int distance = sizeAxis.GetFlattenedLocation(travelDistance);
				Dictionary<int, int> updateDistances = new Dictionary<int, int>();
				switch (resizeType)
				{
				case ElevationResizeType.ElevationSize:
				{
					// Integer division spreads the drag evenly and drops the remainder: 250 over 4
					// fields gives 62 each, with the distance rounded to 248. Dragging the zero
					// line flips the sign so the fields shrink.
					int distancePerField = distance / sizeAxis.CurrentLength;
					distance = distancePerField * sizeAxis.CurrentLength;
					int sign = directionFields.Value.Contains(0) ? -1 : 1;
					int fieldDistance = distancePerField * sign;
					for (int index = 0; index < sizeAxis.CurrentLength; index++)
					{
						updateDistances.Add(index, fieldDistance);
					}
					break;
				}
				case ElevationResizeType.FieldSizeSeparated:
					// Only the field before each line takes the drag; the first line, having no
					// field before it, changes the field after it.
					foreach (int location in directionFields.Value)
					{
						Field? previousField = sizeAxis.TryGetField(location - 1);
						Field? nextField = sizeAxis.TryGetField(location);
						if (previousField != null)
						{
							updateDistances.Add(location - 1, distance);
						}
						else if (nextField != null)
						{
							updateDistances.Add(location, distance);
						}
					}
					break;
				case ElevationResizeType.FieldSizeCombined:
					foreach (int location in directionFields.Value)
					{
						Field? previousField = sizeAxis.TryGetField(location - 1);
						Field? nextField = sizeAxis.TryGetField(location);
						// A line between two fields grows one and shrinks the other by the same
						// amount. AddDistance sums the shares, so lines at 1 and 2 moved by 10
						// give field 0 +10, field 1 0 and field 2 -10.
						if (previousField != null && nextField != null)
						{
							ElevationResizeController.AddDistance(updateDistances, location - 1, distance);
							ElevationResizeController.AddDistance(updateDistances, location, -distance);
						}
						else if (nextField != null)
						{
							ElevationResizeController.AddDistance(updateDistances, location, -distance);
						}
						else if (previousField != null)
						{
							ElevationResizeController.AddDistance(updateDistances, location - 1, distance);
						}
					}
					break;
				default:
					throw new ArgumentOutOfRangeException("resizeType", resizeType, null);
				}
				// All or nothing per axis: one field under its constraint skips this direction,
				// while the other directions are still processed.
				bool canResize = true;
				foreach (KeyValuePair<int, int> updateDistance in updateDistances)
				{
					Field field = sizeAxis[updateDistance.Key];
					if (field.Distance + updateDistance.Value < field.Constraint)
					{
						canResize = false;
						break;
					}
				}
				if (canResize)
				{
					ConstructionResizeResult resizeResult = sizeAxis.UpdateFields((int index, Field updatedField) => updatedField.Distance + updateDistances[index], updateDistances.Keys.ToArray<int>());
					// When the zero line moved and the construction changed, the distance goes
					// into X for width or Y for height; separated resizing never adds to the
					// offset.
					if (resizeType != ElevationResizeType.FieldSizeSeparated && resizeResult.ChangedConstruction && directionFields.Value.Contains(0))
					{
						totalZeroOffset += new Vector2((float)((directionFields.Key == FieldDirection.Width) ? distance : 0), (float)((directionFields.Key == FieldDirection.Height) ? distance : 0));
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Keys each edge's grid locations by the direction they divide; the sets drop repeats, and
		/// a Dual edge adds both coordinates of both ends.
		/// </summary>
		private static Dictionary<FieldDirection, HashSet<int>> GetUpdateFieldsByDirection(IReadOnlyCollection<ProfileElement> profileElements)
		{
			Dictionary<FieldDirection, HashSet<int>> fieldsByDirection = new Dictionary<FieldDirection, HashSet<int>>();
			foreach (ProfileElement profileElement in profileElements)
			{
				Point startOrigin = profileElement.StartConnection.Location.Origin;
				Point endOrigin = profileElement.EndConnection.Location.Origin;
				Alignment alignment = AlignmentUtils.GetAlignment(startOrigin, endOrigin);
				// AlignmentUtils reads an edge on an X grid line (a mullion) as Vertical: it moves the
				// width fields at its X.
				switch (alignment)
				{
				case Alignment.Vertical:
					fieldsByDirection.AddNested(FieldDirection.Width, startOrigin.X);
					break;
				case Alignment.Horizontal:
					fieldsByDirection.AddNested(FieldDirection.Height, startOrigin.Y);
					break;
				case Alignment.Dual:
					fieldsByDirection.AddNested(FieldDirection.Width, startOrigin.X);
					fieldsByDirection.AddNested(FieldDirection.Height, startOrigin.Y);
					fieldsByDirection.AddNested(FieldDirection.Width, endOrigin.X);
					fieldsByDirection.AddNested(FieldDirection.Height, endOrigin.Y);
					break;
				default:
					throw new ArgumentOutOfRangeException("alignment", alignment, null);
				}
			}
			return fieldsByDirection;
		}
		/// <summary>
		/// A missing index reads as zero, so repeated calls for one index add up.
		/// </summary>
		private static void AddDistance(Dictionary<int, int> updateDistances, int index, int distance)
		{
			updateDistances.TryGetValue(index, out int current);
			updateDistances[index] = current + distance;
		}
		private readonly Construction _construction;
	}
}
