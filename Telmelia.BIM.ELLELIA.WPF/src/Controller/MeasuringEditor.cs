/*
 * Lets the user retype the measured length between two grid nodes and turns the answer into new
 * field distances along one axis of a ConstructionSize. TryShowDialog picks the axis from how the
 * nodes line up and maps the nodes to field boundaries. It measures their span from the absolute
 * layout and bounds the input with the three GetSizeRestriction helpers. A span over the whole
 * axis spreads the change over every field; a shorter span changes its last field, either alone or
 * balanced by a neighbour.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Telmelia.BIM.Shared.DataModel;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Views;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller
{
    public sealed class MeasuringEditor
    {
        private readonly ConstructionSize _constructionSize;

        public MeasuringEditor(ConstructionSize constructionSize)
        {
            _constructionSize = constructionSize ?? throw new ArgumentNullException(nameof(constructionSize));
        }

        /// <summary>
        /// Returns false with empty maps when the dialog is not confirmed or the value is
        /// unchanged. Otherwise only the map for the chosen axis is filled, mapping field index to
        /// new distance.
        /// </summary>
        public bool TryShowDialog(Point nodeA, Point nodeB, out Dictionary<int, int> updateDistancesX, out Dictionary<int, int> updateDistancesY)
        {
            updateDistancesX = new Dictionary<int, int>();
            updateDistancesY = new Dictionary<int, int>();
            
            Alignment alignment = nodeA.GetAlignment(nodeB);

            Dictionary<int, int> targetDictionary = alignment == Alignment.Horizontal ? updateDistancesX : updateDistancesY;
            ConstructionSizeAxis axis = alignment == Alignment.Horizontal ? _constructionSize[FieldDirection.Horizontal] : _constructionSize[FieldDirection.Vertical];
            
            PointBounds pointBounds = PointBounds.Create(nodeA, nodeB);
            // Field i lies between locations i and i+1, so maxFlattenedLocation - 1 is the last
            // field inside the span.
            int maxFlattenedLocation = axis.GetFlattenedLocation(pointBounds.Max);
            int minFlattenedLocation = axis.GetFlattenedLocation(pointBounds.Min);
            
            System.Numerics.Vector2 direction = _constructionSize.CalculateAbsolutes().GetDirection(pointBounds.Min, pointBounds.Max);
            int measuringLength = (int)System.Math.Round(direction.Length(), 0);

            bool isComplete = minFlattenedLocation == 0 && maxFlattenedLocation == axis.CurrentLength;

            // Key false bounds a change that a neighbour balances, and key true a change that
            // alters the total length; the whole-axis case offers only the latter.
            Dictionary<bool,Range<int>> intervals = new Dictionary<bool, Range<int>>();
            
            if (isComplete)
            {
                intervals.Add(true, GetSizeRestrictionCompleteLengthComplete(axis, measuringLength));
            }
            else
            {
                intervals.Add(false, GetSizeRestrictionPartialSingle(axis, maxFlattenedLocation));
                intervals.Add(true, GetSizeRestrictionPartialComplete(axis, maxFlattenedLocation));
            }
            
            MeasuringEditorViewModel viewModel = new MeasuringEditorViewModel(intervals, measuringLength);
            MeasuringEditorView measuringEditorView = new MeasuringEditorView {DataContext = viewModel};
            if (measuringEditorView.ShowDialog() != true)
            {
                return false;
            }

            int distanceValue = viewModel.DistanceValue;
            bool resizeCompletePosition = viewModel.ResizeCompletePosition;
            
            if (measuringLength == distanceValue)
            {
                return false;
            }

            int previousDistance;
            
            if (isComplete)
            {
                int measuringDifference = distanceValue - measuringLength;

                // Floored division keeps the remainder non-negative. +10 over 3 fields gives step
                // 3 and remainder 1. -10 gives step -4 and remainder 2, so field 0 changes by -2
                // and the total changes by exactly -10.
                int stepSize = FlooredDivision(measuringDifference, axis.CurrentLength);

                int remainingSteps = measuringDifference - stepSize * axis.CurrentLength;
                
                for (int i = 0; i < axis.CurrentLength; i++)
                {
                    targetDictionary.Add(i, axis[i].Distance + stepSize + (i == 0 ? remainingSteps : 0));
                }

                return true;
            }

            if (resizeCompletePosition)
            {
                targetDictionary[maxFlattenedLocation - 1] = distanceValue;
                return true;
            }
            
            // The neighbour absorbs the change, so the total stays the same: 500 becoming 600
            // takes 100 from the next field, or from the previous field when the span ends at the
            // last one.
            previousDistance = axis[maxFlattenedLocation - 1].Distance;
            targetDictionary[maxFlattenedLocation - 1] = distanceValue;
                        
            if (maxFlattenedLocation < axis.CurrentLength)
            {
                targetDictionary[maxFlattenedLocation] = axis[maxFlattenedLocation].Distance + previousDistance - distanceValue ;
            }
            else
            {
                targetDictionary[maxFlattenedLocation - 2] = axis[maxFlattenedLocation - 2].Distance + previousDistance - distanceValue;
            }
            
            return true;
        }
        
        /// <summary>
        /// Rounds toward negative infinity: truncated -10 / 3 is -3, and one is subtracted because
        /// the signs differ and the division is inexact, giving -4.
        /// </summary>
        private static int FlooredDivision(int dividend, int divisor)
        {
            return dividend / divisor - Convert.ToInt32(((dividend < 0) ^ (divisor < 0)) && (dividend % divisor != 0));
        }
        
        private static Range<int> GetSizeRestrictionPartialSingle(ConstructionSizeAxis axis, int targetField)
        {
            Field measuredField = axis[targetField - 1];
            Field neighbourField = targetField < axis.CurrentLength ? axis[targetField] : axis[targetField - 2];
            
            // Distances 500 and 400 with a neighbour constraint of 100 allow up to 800; the
            // measured field's own constraint is the lower limit.
            int upperLimit =  measuredField.Distance + neighbourField.Distance - neighbourField.Constraint;

            return new Range<int>(measuredField.Constraint, upperLimit);
        }
        
        private static Range<int> GetSizeRestrictionPartialComplete(ConstructionSizeAxis axis, int targetField)
        {
            return new Range<int>(axis[targetField - 1].Constraint, int.MaxValue);
        }
        
        private static Range<int> GetSizeRestrictionCompleteLengthComplete(ConstructionSizeAxis axis, int measuringLength)
        {
            // Every field shrinks by the same step, so the smallest room above a constraint limits
            // them all: room of 50, 20 and 80 over 3 fields lets a length of 1500 drop to 1440.
            int restrictedDifferenceLengthPerField = axis.Min(field => field.Distance - field.Constraint) * axis.CurrentLength;

            return new Range<int>(measuringLength - restrictedDifferenceLengthPerField, int.MaxValue);
        }
    }
}
