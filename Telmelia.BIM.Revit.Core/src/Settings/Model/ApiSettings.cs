using System;

namespace Telmelia.BIM.Revit.Core.Settings.Model
{
    /// <summary>
    /// Settings for the connection to the Api.
    /// </summary>
    public sealed class ApiSettings : ISettingsContainer<ApiSettings>
    {
        #region Properties

        /// <summary>
        /// Local path to the Api installation.
        /// May be used to auto-start the Api.
        /// </summary>
        public string ApiPath { get; set; } = string.Empty;

        /// <summary>
        /// Prefers starting the Api in own process or a separated one.
        /// </summary>
        /// <remarks>Default value is true. Separated process is not longer used.</remarks>
        public bool ApiInOwnProcess { get; set; } = true;

        /// <summary>
        /// Connect to the Api via TCP if the Api is [automatically] started.
        /// </summary>
        /// <remarks>Default value is false.</remarks>
        public bool ApiUseTcpConnection { get; set; } = false;

        /// <summary>
        /// Try to automatically login after the API is connected
        /// </summary>
        /// <remarks>Default value is false.</remarks>
        public bool AutomaticApiLogin { get; set; } = false;

        #endregion Properties

        #region Methods

        /// <summary>
        /// A null source throws ArgumentNullException; otherwise all four values are overwritten,
        /// and ApiPath shares the same string instance.
        /// </summary>
        public void ApplyFrom(ApiSettings fromSettings)
        {
            if (fromSettings == null)
            {
                throw new ArgumentNullException(nameof(fromSettings));
            }

            this.ApiPath = fromSettings.ApiPath;
            this.ApiInOwnProcess = fromSettings.ApiInOwnProcess;
            this.ApiUseTcpConnection = fromSettings.ApiUseTcpConnection;
            this.AutomaticApiLogin = fromSettings.AutomaticApiLogin;
        }

        #endregion Methods
    }
}
