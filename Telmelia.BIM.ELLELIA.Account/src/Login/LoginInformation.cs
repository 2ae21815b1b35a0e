/*
 * Immutable login settings. The application info and customization model are required and checked
 * for null, while the maximum offline days and the debug flag are taken as given.
 */
namespace Telmelia.BIM.ELLELIA.Account.Login
{
    using System;
    using Core.Customization;

    public sealed class LoginInformation
    {
        public ApplicationInfo ApplicationInfo { get; }

        public CustomizationModel CustomizationModel { get; }

        public int MaxOfflineDays { get; }

        public bool DebugSession { get; }

        public LoginInformation(ApplicationInfo applicationInfo, CustomizationModel customizationModel, int maxOfflineDays, bool debugSession)
        {
            this.ApplicationInfo = applicationInfo ?? throw new ArgumentNullException(nameof(applicationInfo));

            this.CustomizationModel = customizationModel ?? throw new ArgumentNullException(nameof(customizationModel));

            // No range check is made, so zero or negative values are stored as passed.
            this.MaxOfflineDays = maxOfflineDays;

            this.DebugSession = debugSession;
        }
    }
}
