/*
 * Stores dialog results in memory on one shared instance. Results are keyed first by a
 * configuration Guid and then by a dialog identifier compared case-insensitively, and each value
 * is a nullable bool. Every method that takes an identifier rejects null with
 * ArgumentNullException. The Remove overloads cascade: clearing everything clears each
 * configuration, which removes its identifiers one by one.
 */
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.Revit.Dialogs.Shared
{
    public sealed class DialogDoNotShowAgainProvider
    {
        private readonly Dictionary<Guid, Dictionary<string, bool?>> _providerStates = new Dictionary<Guid, Dictionary<string, bool?>>();

        private DialogDoNotShowAgainProvider()
        {
        }

        public static DialogDoNotShowAgainProvider Instance { get; } = new DialogDoNotShowAgainProvider();

        public bool TryGetDialogResult(Guid configurationKey, string dialogIdentifier, out bool? dialogResult)
        {
            ValidateDialogIdentifier(dialogIdentifier: dialogIdentifier);

            // The inner lookup is skipped when the configuration is unknown, so the out parameter
            // must be assigned here first.
            dialogResult = null;

            // Returns true for a stored null as well, so callers can tell no entry (false) from a
            // stored null (true with null).
            return _providerStates.TryGetValue(key: configurationKey, value: out var identifiedResult)
                && identifiedResult.TryGetValue(key: dialogIdentifier, out dialogResult);
        }

        public void SetDialogResult(Guid configurationKey, string dialogIdentifier, bool? dialogResult)
        {
            ValidateDialogIdentifier(dialogIdentifier: dialogIdentifier);

            if (_providerStates.TryGetValue(key: configurationKey
                                          , out var identifiedResults) == false)
            {
                // The comparer makes Confirm and CONFIRM share one entry within a configuration.
                identifiedResults = _providerStates[configurationKey] = new Dictionary<string, bool?>(comparer: StringComparer.InvariantCultureIgnoreCase);
            }

            identifiedResults[dialogIdentifier] = dialogResult;
        }

        public void RemoveDialogResult(Guid configurationKey, string dialogIdentifier)
        {
            ValidateDialogIdentifier(dialogIdentifier: dialogIdentifier);

            if (_providerStates.TryGetValue(key: configurationKey
                                          , out var identifiedResults) == false)
            {
                return;
            }

            identifiedResults.Remove(dialogIdentifier);
        }

        public void RemoveDialogResult(Guid configurationKey)
        {
            if (_providerStates.TryGetValue(key: configurationKey
                                          , out var identifiedResults) == false)
            {
                return;
            }

            // The keys are copied first because removing from a Dictionary while enumerating it
            // throws InvalidOperationException.
            foreach (var dialogIdentifier in new List<string>(identifiedResults.Keys))
            {
                RemoveDialogResult(configurationKey: configurationKey
                                 , dialogIdentifier: dialogIdentifier);
            }
        }

        public void RemoveDialogResult()
        {
            // Only the inner dictionaries change here, so enumerating the outer keys stays valid;
            // each configuration key remains, mapped to an empty dictionary.
            foreach (var configurationKey in _providerStates.Keys)
            {
                RemoveDialogResult(configurationKey: configurationKey);
            }
        }

        private static void ValidateDialogIdentifier(string dialogIdentifier)
        {
            if (dialogIdentifier == null) throw new ArgumentNullException(nameof(dialogIdentifier));
        }
    }
}
