/*
 * Collects the grid elements and status Guids that a group of elements' origins point to, each
 * without duplicates. Origin and AffectedData are never null because their constructors reject
 * null, but a null element inside the sequence throws a NullReferenceException once ToList
 * enumerates it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.Shared.DataModel;

namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;

public static class FenestrationElementExtensions
{
    #region Methods

    public static List<T> GetAffectedData<T>(this IEnumerable<FenestrationElement> fenestrationElements)
        where T : IReadableGridElement
    {
        if (fenestrationElements == null) throw new ArgumentNullException(nameof(fenestrationElements));

        // Filters the already deduplicated list down to the entries of type T, so the dedup
        // happens before the type filter.
        return GetAffectedData(fenestrationElements).OfType<T>().ToList();
    }

    public static List<IReadableGridElement> GetAffectedData(
        this IEnumerable<FenestrationElement> fenestrationElements)
    {
        if (fenestrationElements == null) throw new ArgumentNullException(nameof(fenestrationElements));

        // Duplicates are judged by UniqueIdentifiableComparer rather than by the default equality
        // of the grid elements.
        return fenestrationElements
            .SelectMany(fenestrationElement => fenestrationElement.Origin.AffectedData)
            .Distinct(new UniqueIdentifiableComparer())
            .OfType<IReadableGridElement>()
            .ToList();
    }

    public static List<Guid> GetStatusData(this IEnumerable<FenestrationElement> fenestrationElements)
    {
        if (fenestrationElements == null) throw new ArgumentNullException(nameof(fenestrationElements));

        // Guids use value equality, so elements sharing a status give one entry: statuses A, A, B
        // yield [A, B]; an empty input yields an empty list.
        return fenestrationElements
            .Select(fenestrationElement => fenestrationElement.Origin.StatusData)
            .Distinct()
            .ToList();
    }

    #endregion
}
