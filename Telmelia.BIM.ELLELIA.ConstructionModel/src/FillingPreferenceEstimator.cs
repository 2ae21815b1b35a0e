using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared.Math;

namespace Telmelia.BIM.ELLELIA.ConstructionModel;

/// <summary>
/// A filling preference estimator is an object that can take in a collection of filling assignments and provides operations
/// to determine a filling from that collection selected by certain rules on some filling assignment.
/// Note that the rules are rather fuzzy since the estimator has no internal idea of what is a good filling.
/// </summary>
public sealed class FillingPreferenceEstimator {
    /// <summary>
    /// Selection relies on the order of this list: when MinBy or MaxBy meet equal keys, the first
    /// assignment in the list wins.
    /// </summary>
    private readonly IReadOnlyList<FillingAssignment> _fillingAssignments;

    public FillingPreferenceEstimator(IReadOnlyList<FillingAssignment> fillingAssignments) {
        _fillingAssignments = fillingAssignments ?? throw new ArgumentNullException(nameof(fillingAssignments));
    }

    /// <summary>
    /// Returns the filling assignment with the preferred filling as defined by needing:
    /// 1. Must be marked as "Favorite"
    /// 1. If step 1 inconclusive, must have lowest uValue * psi (smaller better)
    /// Returns null if no filling of given type found.
    /// </summary>
    public FillingAssignment? GetPreferred(FillingType fillingType) {
        // Collects only assignments that actually carry a filling of this type, each paired with
        // that filling.
        var byFilling = GetByFilling(fillingType);

        if(byFilling.Count == 0) {
            return null;
        }

        return byFilling
               .MinBy(item => item.Filling, Comparer<Filling>.Create(SortFillings))
               .FillingAssignment;
    }

    /// <summary>
    /// Returns the filling assignment with the preferred filling as defined by needing:
    /// 1. Best matching filling properties
    /// 1.1. uValue
    /// 1.2. psi
    /// 1.3. filling geometry
    /// 1. If step 1 inconclusive, must be marked as "Favorite"
    /// 1. If step 2 inconclusive, must have lowest uValue * psi (smaller better)
    /// If fillingAssignmentCompare has no filling of given type it will return the same result as GetPreferred(fillingType).
    /// </summary>
    public FillingAssignment GetClosest(FillingAssignment fillingAssignmentCompare, FillingType fillingType) {
        if(fillingAssignmentCompare is null) {
            throw new ArgumentNullException(nameof(fillingAssignmentCompare));
        }

        var byFilling = GetByFilling(fillingType);

        // Returns null despite the non-nullable return type when no assignment has a filling of
        // this type.
        if(byFilling.Count == 0) {
            return null;
        }

        // We have some filling in the compare, use them to find a better match
        if(fillingAssignmentCompare.TryGetFilling(fillingType, out var fillingCompare)) {
            // Scores each candidate against the compared filling and keeps the highest; ties are
            // settled by the same ordering as GetPreferred, then by the earliest candidate.
            return byFilling
                   .OrderByDescending(item => RateFillingRelations(item.Filling, fillingCompare))
                   .ThenBy(item => item.Filling, Comparer<Filling>.Create(SortFillings))
                   .First()
                   .FillingAssignment;
        }

        // The compared assignment has no filling of this type, so fall back to the same ordering
        // as GetPreferred.
        return byFilling
               .MinBy(item => item.Filling, Comparer<Filling>.Create(SortFillings))
               .FillingAssignment;
    }

    private static int SortFillings(Filling x, Filling y) {
        // Favorite fillings must be sorted first. Since smaller value is better, reverse
        var favorite = x.Favorite.CompareTo(y.Favorite) * -1;

        if(favorite != 0) {
            return favorite;
        }

        // Among equal favourite status, the smaller product wins, for example 1.1 * 0.04 = 0.044
        // beats 1.0 * 0.05 = 0.05.
        return (x.UValue * x.Psi).CompareTo(y.UValue * y.Psi); // Left is better since it is smaller
    }

    /// <summary>
    /// Rates the similarity between two given filling
    /// Rating higher = more similar
    /// </summary>
    private static int RateFillingRelations(Filling fillingA, Filling fillingB) {
        // The maximum score is 1 + 1 + 2 + 2 + 2 + 5 = 13; a matching construction string alone
        // (5) outweighs both thermal matches (2).
        var ratingA = 0;

        // Thermal values are doubles, so they are compared with a tolerance, while thickness and
        // composition must match exactly.
        if(fillingA.UValue.AlmostEqual(fillingB.UValue)) {
            ratingA += 1;
        }

        if(fillingA.Psi.AlmostEqual(fillingB.Psi)) {
            ratingA += 1;
        }

        // Pane and gap widths must match element by element and in order, not just as sets.
        if(fillingA.PaneWidths.SequenceEqual(fillingB.PaneWidths)) {
            ratingA += 2; // Setting a higher rate for filling composition matches
        }

        if(fillingA.GapWidths.SequenceEqual(fillingB.GapWidths)) {
            ratingA += 2; // Setting a higher rate for filling composition matches
        }

        if(fillingA.TotalThickness == fillingB.TotalThickness) {
            ratingA += 2; // Setting a higher rate for total thickness match
        }

        if(fillingA.ConstructionString == fillingB.ConstructionString) {
            ratingA += 5; //Setting a much higher rate for construction string matches, as these are the most significant
        }

        return ratingA;
    }

    private List<(Filling Filling, FillingAssignment FillingAssignment)> GetByFilling(FillingType fillingType) {
        var toReturn = new List<(Filling, FillingAssignment)>();

        foreach(var fillingAssignment in _fillingAssignments) {
            if(fillingAssignment.TryGetFilling(fillingType, out var filling)) {
                toReturn.Add((filling, fillingAssignment));
            }
        }

        return toReturn;
    }
}
