using System;

namespace Telmelia.BIM.Revit.Core.Environment {
    /// <summary>
    /// Represents the environment information needed for help/crash reports.
    /// </summary>
    public sealed class EnvironmentInformation {
        /// <summary>
        /// Initializes a new instance of the <see cref="EnvironmentInformation"/> class.
        /// </summary>
        /// <param name="distributionVersion">The distribution version.</param>
        /// <param name="distribution">The distribution.</param>
        /// <param name="distributor">The distributor.</param>
        /// <param name="distributorUrl">The distributor URL.</param>
        /// <param name="distributorHelpUrl">The distributor help URL.</param>
        /// <exception cref="ArgumentNullException">Thrown if distribution, distributor, distributorUrl or distributorHelpUrl is null.</exception>
        public EnvironmentInformation(Version distributionVersion, string distribution, string distributor, string distributorUrl, string distributorHelpUrl) {
            // Only the version may be null; the four strings are required, so anything consuming
            // this can rely on them, though they may still be empty.
            DistributionVersion = distributionVersion;
            // Each string is checked in turn, so the exception names the first null argument in
            // parameter order.
            Distribution = distribution ?? throw new ArgumentNullException(nameof(distribution));
            Distributor = distributor ?? throw new ArgumentNullException(nameof(distributor));
            DistributorUrl = distributorUrl ?? throw new ArgumentNullException(nameof(distributorUrl));
            DistributorHelpUrl = distributorHelpUrl ?? throw new ArgumentNullException(nameof(distributorHelpUrl));
        }

        /// <summary>
        /// Gets the distribution version.
        /// </summary>
        /// <value>The distribution version.</value>
        public Version DistributionVersion { get; }

        /// <summary>
        /// Gets the distribution.
        /// </summary>
        /// <value>The distribution.</value>
        public string Distribution { get; }

        /// <summary>
        /// Gets the distributor.
        /// </summary>
        /// <value>The distributor.</value>
        public string Distributor { get; }

        /// <summary>
        /// Gets the distributor URL.
        /// </summary>
        /// <value>The distributor URL.</value>
        public string DistributorUrl { get; }

        /// <summary>
        /// Gets the distributor help URL.
        /// </summary>
        /// <value>The distributor help URL.</value>
        public string DistributorHelpUrl { get; }
    }
}
