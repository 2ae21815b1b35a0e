using System;

namespace Telmelia.BIM.Revit.Core.Settings
{
    /// <summary>
    /// Class for all addin-environment information.
    /// </summary>
    public sealed class EnvironmentInformation
    {
        /// <summary>
        /// Gets the distribution version.
        /// </summary>
        public Version DistributionVersion { get; }

        /// <summary>
        /// Gets the distribution name.
        /// </summary>
        public string Distribution { get; }

        /// <summary>
        /// Gets the distributor.
        /// </summary>
        public string Distributor { get; }

        /// <summary>
        /// Gets the distributor URL.
        /// </summary>
        public string DistributorUrl { get; }

        /// <summary>
        /// Gets the distributor help URL.
        /// </summary>
        public string DistributorHelpUrl { get; }

        /// <summary>
        /// The version may be null, but the four strings must not be; a null string throws
        /// ArgumentNullException before the object exists.
        /// </summary>
        public EnvironmentInformation(Version distributionVersion, string distribution, string distributor, string distributorUrl, string distributorHelpUrl)
        {
            DistributionVersion = distributionVersion;
            Distribution = distribution ?? throw new ArgumentNullException(nameof(distribution));
            Distributor = distributor ?? throw new ArgumentNullException(nameof(distributor));
            DistributorUrl = distributorUrl ?? throw new ArgumentNullException(nameof(distributorUrl));
            DistributorHelpUrl = distributorHelpUrl ?? throw new ArgumentNullException(nameof(distributorHelpUrl));
        }
    }
}
