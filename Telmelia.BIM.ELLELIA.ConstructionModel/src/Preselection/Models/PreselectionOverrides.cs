using System;
using System.Collections.Generic;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;

/// <summary>
///     Container for override values during preselection.<br/>
///     Depending on the configured mode either the original values are kept or replaced.
/// </summary>
/// <typeparam name="TValue">The type of values which are overriden</typeparam>
public sealed class PreselectionOverrides<TValue>
{
    /// <summary>
    ///     Determines whether the original values are kept or replaced
    /// </summary>
    public PreselectionOverrrideMode Mode { get; set; }

    private readonly Dictionary<Guid, TValue> _overrides = new();

    /// <summary>
    ///     Tries to get the value of the given identifier.
    ///     If no value was found for the given identifier, <paramref name="required"/> is <see langword="false"/>.
    /// </summary>
    /// <param name="identifier"></param>
    /// <param name="value"></param>
    /// <param name="required"></param>
    /// <returns><see langword="true"/> if the value has been found for the given identifier, otherwise <see langword="false"/></returns>
    public bool TryGetValue(Guid identifier, out TValue? value, out bool required)
    {
        // On a hit, the stored value is required only in KeepValues mode.
        if (_overrides.TryGetValue(identifier, out value))
        {
            required = Mode == PreselectionOverrrideMode.KeepValues;
            return true;
        }

        // On a miss, the caller must still treat the aperture as required in ReplaceValues mode,
        // even though no value is returned.
        required = Mode == PreselectionOverrrideMode.ReplaceValues;
        return false;
    }

    /// <summary>
    ///     Forwards the call to <see cref="Dictionary{TKey, TValue}.TryAdd"/>
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    /// <returns>See <see cref="Dictionary{TKey, TValue}.TryAdd"/></returns>
    public bool TryAdd(Guid key, TValue value)
        => _overrides.TryAdd(key, value);
}
