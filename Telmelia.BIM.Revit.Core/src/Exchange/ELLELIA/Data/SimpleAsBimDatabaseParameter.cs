/*
 * Holds one named parameter value tagged with a key. The constructor rejects a null value or name
 * string but stores the key as given.
 */
using System;

namespace Telmelia.BIM.Revit.Core.Exchange.ELLELIA.Data
{
    public sealed class SimpleAsBimDatabaseParameter
    {
        public SimpleAsBimDatabaseParameterValue Key { get; }
        public string ParameterValue { get; }
        public string ParameterName { get; }
        public SimpleAsBimDatabaseParameter(SimpleAsBimDatabaseParameterValue key, string parameterValue, string parameterName)
        {
            Key = key;
            ParameterValue = parameterValue ?? throw new ArgumentNullException(nameof(parameterValue));
            ParameterName = parameterName ?? throw new ArgumentNullException(nameof(parameterName));
        }
    }
}
