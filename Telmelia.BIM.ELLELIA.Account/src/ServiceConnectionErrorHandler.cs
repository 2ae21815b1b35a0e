/*
 * Collects connection and login problems as a set of error flags and turns them into one
 * user-facing message. Other classes add or remove flags through SetError. CheckForErrors probes
 * the sign-in authority, the license service endpoint and the local network, then sets or clears
 * the three matching flags and leaves every other flag as it was. Callers query HasErrors,
 * LoginFailed or HasNoConnectionErrors, read CreatePrioritizedErrorText for the single
 * highest-priority message, and clear everything with ResetErrors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Telmelia.BIM.Shared.Logging;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.Account
{
    public sealed class ServiceConnectionErrorHandler
    {
        /// <summary>
        /// Passed into the outdated-version text together with a line break.
        /// </summary>
        private readonly string _profileSupplier;
        /// <summary>
        /// Probed by CheckForErrors as the license management address.
        /// </summary>
        private readonly string _serviceEndpoint;
        /// <summary>
        /// A set, so adding a flag twice has no extra effect and a single removal clears it.
        /// </summary>
        private readonly HashSet<ServiceConnectionErrorType> _errors = new HashSet<ServiceConnectionErrorType>();

        public ServiceConnectionErrorHandler(string profileSupplier, string serviceEndpoint)
        {
            _profileSupplier = profileSupplier ?? throw new ArgumentNullException(nameof(profileSupplier));
            _serviceEndpoint = serviceEndpoint ?? throw new ArgumentNullException(nameof(serviceEndpoint));
        }

        /// <summary>
        /// Computed through the translation service on every access rather than stored.
        /// </summary>
        public string OldVersionText =>
            GlobalTranslation.Instance.Tx(
                "Die installierte Version des Programms ist zu alt, wodurch eine Nutzung des Programms nur noch eingeschränkt möglich ist.#1Setzen Sie sich mit #2 in Verbindung um eine aktualisierte Programmversion zu erhalten.",
                900,
                825,
                Environment.NewLine,
                _profileSupplier
                );

        public string NoInternetText =>
            GlobalTranslation.Instance.Tx(
                "Eine Anmeldung\u00A0ist zum aktuellen Zeitpunkt nicht möglich:#1Es konnte keine Verbindung zum Anmeldeservice hergestellt werden. Bitte prüfen Sie Ihre Internetverbindung und kontaktieren Ihre IT - Abteilung.",
                900,
                826,
                Environment.NewLine
                );

        public string ArbitraryFailureText =>
            GlobalTranslation.Instance.Tx(
                "Eine Anmeldung ist zum aktuellen Zeitpunkt nicht möglich:#1Es konnte keine Verbindung zum Anmeldeservice hergestellt werden. Wir werden das Problem schnellstmöglich beheben.",
                900,
                827,
                Environment.NewLine
                );

        public string LoginFailedText =>
            GlobalTranslation.Instance.Tx("Die Anmeldung ist fehlgeschlagen. Bitte versuchen Sie es erneut.", 900, 828);

        /// <summary>
        /// A true add inserts the flag and false removes it; removing an absent flag does nothing,
        /// which lets the connection checks set or clear a flag with one computed bool.
        /// </summary>
        public void SetError(ServiceConnectionErrorType serviceConnectionErrorType, bool add)
        {
            if (add)
            {
                _errors.Add(serviceConnectionErrorType);
            }
            else
            {
                _errors.Remove(serviceConnectionErrorType);
            }
        }

        /// <summary>
        /// Blocks until both URL probes finish, each capped at five seconds by
        /// CheckUrlAvailability, then checks the network; an unexpected probe exception comes out
        /// of Task.WaitAll as an AggregateException.
        /// </summary>
        public void CheckForErrors()
        {
            SetServiceConnection();
            SetInternetConnection();
        }

        public bool HasErrors()
        {
            return _errors.Count > 0;
        }

        /// <summary>
        /// Returns only the highest-ranked message: with {LoginFailed, NoOdidConnection} the second
        /// branch wins and ArbitraryFailureText is returned; with no flags the result is an empty
        /// string.
        /// </summary>
        public string CreatePrioritizedErrorText()
        {
            // Sorted by priority desc.
            if (_errors.Contains(ServiceConnectionErrorType.NoInternetConnection))
            {
                return NoInternetText;
            }

            if (_errors.Contains(ServiceConnectionErrorType.NoLicenseManagementConnection) ||
                _errors.Contains(ServiceConnectionErrorType.NoOdidConnection))
            {
                return ArbitraryFailureText;
            }

            // CommunicationFailed and UpdateCheckFailed both map to the outdated-version text.
            if (_errors.Contains(ServiceConnectionErrorType.CommunicationFailed) ||
                _errors.Contains(ServiceConnectionErrorType.UpdateCheckFailed))
            {
                return OldVersionText;
            }

            if (_errors.Contains(ServiceConnectionErrorType.LoginFailed))
            {
                return LoginFailedText;
            }

            return string.Empty;
        }

        public bool LoginFailed()
        {
            return _errors.Contains(ServiceConnectionErrorType.LoginFailed);
        }

        /// <summary>
        /// True when the set is empty or holds only UpdateCheckFailed and LoginFailed:
        /// {LoginFailed} gives true, while {LoginFailed, CommunicationFailed} gives false.
        /// </summary>
        public bool HasNoConnectionErrors()
        {
            if (_errors.Count == 0)
            {
                return true;
            }

            return _errors.All(
                error =>
                    error == ServiceConnectionErrorType.UpdateCheckFailed ||
                    error == ServiceConnectionErrorType.LoginFailed);
        }

        public void ResetErrors()
        {
            _errors.Clear();
        }

        private void SetInternetConnection()
        {
            // GetIsNetworkAvailable only reports whether a network interface is up, not that the
            // internet is reachable, so this flag is set only when the machine has no usable
            // network at all.
            var isAvailable = NetworkInterface.GetIsNetworkAvailable();

            SetError(ServiceConnectionErrorType.NoInternetConnection, !isAvailable);

            if (!isAvailable)
            {
                LoggerSingleton.Instance.AddMessage("No internet connection!");
            }
        }

        private void SetServiceConnection()
        {
            var odidLink = OdidLoginProvider.OdidLink;
            var licenseManagementLink = _serviceEndpoint;

            // Both probes start before either is waited on, so they run concurrently and the wait
            // lasts about as long as the slower one.
            var urlTaskOdid = UrlController.CheckUrlAvailability(odidLink);
            var urlTaskLicenseManagement = UrlController.CheckUrlAvailability(licenseManagementLink);

            // wait for both tasks.
            Task.WaitAll(urlTaskOdid, urlTaskLicenseManagement);

            var isAvailableUrlOdid = urlTaskOdid.Result;
            if (!isAvailableUrlOdid)
            {
                LoggerSingleton.Instance.AddMessage($"ODID Connection to {odidLink} failed!");
                LoggerSingleton.Instance.AddMessage("ODID Connection exception: " + urlTaskOdid.Exception?.Message);
            }

            var isAvailableUrlLicenseManagement = urlTaskLicenseManagement.Result;
            if (!isAvailableUrlLicenseManagement)
            {
                LoggerSingleton.Instance.AddMessage($"LicenseManagement Connection to {licenseManagementLink} failed!");
                LoggerSingleton.Instance.AddMessage("LicenseManagement Connection exception: " + urlTaskLicenseManagement.Exception?.Message);
            }

            // Flags are set or cleared from the results, so a probe that now succeeds removes a
            // flag that an earlier check, or CreateLoginProvider, had added.
            SetError(ServiceConnectionErrorType.NoOdidConnection, !isAvailableUrlOdid);
            SetError(ServiceConnectionErrorType.NoLicenseManagementConnection, !isAvailableUrlLicenseManagement);
        }
    }
}
