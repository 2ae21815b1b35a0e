/*
 * Holds a positive integer identifier and a lookup of database parameters keyed by each
 * parameter's Key, built once from the list given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telmelia.BIM.Revit.Core.Exchange.ELLELIA.Data
{
    public sealed class SimpleAsBimSection
    {
        public int Id { get; }
        public IReadOnlyDictionary<SimpleAsBimDatabaseParameterValue, SimpleAsBimDatabaseParameter> Parameters { get; }
        public SimpleAsBimSection(int id, IReadOnlyList<SimpleAsBimDatabaseParameter> parameters)
        {
            if (id <= 0)
                throw new ArgumentOutOfRangeException(nameof(id));
            if (parameters == null)
                throw new ArgumentNullException(nameof(parameters));
            Id = id;
            // ToDictionary throws ArgumentException when two parameters share a Key, so each key
            // may appear only once in the input list.
            Parameters = parameters.ToDictionary(item => item.Key, item => item);
        }
    }
}
