using System;

namespace Telmelia.BIM.Revit.Core.Environment.Settings
{
    /// <summary>
    ///     API settings
    /// </summary>
    public sealed class ApiSettings : ISettings<ApiSettings>
    {
        /// <summary>
        ///     Gets or sets the api path.
        /// </summary>
        public string ApiPath { get; set; } = string.Empty;

        /// <summary>
        ///     Gets or sets whether a tcp api connection is used.
        /// </summary>
        public bool ApiUseTcpConnection { get; set; }

        /// <summary>
        ///     Gets or sets whether an API automatic login should be used
        /// </summary>
        public bool AutomaticApiLogin { get; set; }

        /// <summary>
        ///     Applies settings values from a provided settings instance
        /// </summary>
        public void ApplyFrom(ApiSettings fromSettings)
        {
            if (fromSettings == null)
            {
                throw new ArgumentNullException(nameof(fromSettings));
            }

            // A null ApiPath in the source is copied as null and replaces the string.Empty
            // default. Sharing the string is harmless because strings are immutable.
            this.ApiPath = fromSettings.ApiPath;
            this.ApiUseTcpConnection = fromSettings.ApiUseTcpConnection;
            this.AutomaticApiLogin = fromSettings.AutomaticApiLogin;
        }
    }
}
