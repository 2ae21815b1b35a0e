namespace Telmelia.BIM.Revit.Core.Environment {
    /// <summary>
    /// Represents the plug-in configuration.
    /// </summary>
    public sealed class EnvironmentConfiguration {
        #region Public Properties

        /// <summary>
        /// Gets a value that indicates whether the API is available.
        /// </summary>
        /// <value><c>true</c> if [API available]; otherwise, <c>false</c>.</value>
        public bool ApiAvailable { get; }

        /// <summary>
        /// Gets a value that indicates whether the API is able to save and restore the authorization information.
        /// </summary>
        /// <returns><c>true</c> if [API permanent login available]; otherwise, <c>false</c>.</returns>
        public bool ApiPermanentLoginAvailable {
            // Read-only after construction; the value only comes from the constructor argument.
            get;
        }

        /// <summary>
        /// Gets a value that indicates whether the API is able to handle multiple projects for one user.
        /// </summary>
        /// <returns><c>true</c> if [API project selection available]; otherwise, <c>false</c>.</returns>
        public bool ApiProjectSelectionAvailable {
            // Read-only after construction, like the other two flags; the instance cannot change
            // after it is built.
            get;
        }

        #endregion

        #region EnvironmentConfiguration Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EnvironmentConfiguration"/> class.
        /// </summary>
        /// <param name="apiAvailable">Determines whether the API is available.</param>
        /// <param name="apiPermanentLoginAvailable">Determines whether the API provides methods for permanent authorization.</param>
        /// <param name="apiProjectSelectionAvailable">Determines whether the API client application should provide methods for project selection.</param>
        public EnvironmentConfiguration(
            bool apiAvailable,
            bool apiPermanentLoginAvailable,
            bool apiProjectSelectionAvailable) {
            // The three flags are stored as given; the constructor does not check them against one
            // another.
            ApiAvailable = apiAvailable;
            ApiPermanentLoginAvailable = apiPermanentLoginAvailable;
            ApiProjectSelectionAvailable = apiProjectSelectionAvailable;
        }

        #endregion
    }
}
