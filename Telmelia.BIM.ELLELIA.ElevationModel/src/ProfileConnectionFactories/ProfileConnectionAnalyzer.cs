using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ElevationModel.ProfileConnections;

namespace Telmelia.BIM.ELLELIA.ElevationModel.ProfileConnectionFactories
{
    /// <summary>
    /// A analyzer class to find <see cref="ProfileConnection"/>s
    /// </summary>
    /// <typeparam name="T">The class where the <see cref="ProfileConnection"/> are defined on</typeparam>
    public sealed class ProfileConnectionAnalyzer<T>
        where T : class
    {
        private readonly ProfileConnectionFactory<T> _profileConnectionFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileConnectionAnalyzer{T}"/> class.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="profileConnectionFactory"/> is <see langword="null" /> (Nothing in VB.NET).</exception>
        public ProfileConnectionAnalyzer(ProfileConnectionFactory<T> profileConnectionFactory)
        {
            _profileConnectionFactory = profileConnectionFactory ?? throw new ArgumentNullException(nameof(profileConnectionFactory));
        }

        /// <summary>
        /// Gets the lowest the profile connection.
        /// </summary>
        /// <param name="fieldAbsolutes">The field absolutes.</param>
        /// <param name="connectionItems">The connection items.</param>
        /// <returns>The lowest the profile connection</returns>
        /// <exception cref="ArgumentException"><paramref name="connectionItems"/> is empty</exception>
        /// <exception cref="ArgumentNullException"><paramref name="fieldAbsolutes"/> is <see langword="null" /> (Nothing in VB.NET).</exception>
        /// <exception cref="ArgumentNullException"><paramref name="connectionItems"/> is <see langword="null" /> (Nothing in VB.NET).</exception>
        public ProfileConnection GetProfileConnectionMinimum(FieldAbsolutes fieldAbsolutes, IReadOnlyCollection<T> connectionItems)
        {
            if (fieldAbsolutes is null)
            {
                throw new ArgumentNullException(nameof(fieldAbsolutes));
            }

            if (connectionItems is null)
            {
                throw new ArgumentNullException(nameof(connectionItems));
            }
            else if (connectionItems.Count == 0)
            {
                throw new ArgumentException("Value cannot be an empty collection.", nameof(connectionItems));
            }

            // Keeps a candidate only when it is strictly closer than the best so far, so on a tie
            // the first connection in enumeration order wins.
            return GetProfileConnection(fieldAbsolutes, connectionItems, (double distance, double lastDistance) => distance < lastDistance);
        }

        /// <summary>
        /// Gets the highest the profile connection.
        /// </summary>
        /// <param name="fieldAbsolutes">The field absolutes.</param>
        /// <param name="connectionItems">The connection items.</param>
        /// <returns>Gets the highest the profile connection</returns>
        /// <exception cref="ArgumentException"><paramref name="connectionItems"/> is empty</exception>
        /// <exception cref="ArgumentNullException"><paramref name="fieldAbsolutes"/> is <see langword="null" /> (Nothing in VB.NET).</exception>
        /// <exception cref="ArgumentNullException"><paramref name="connectionItems"/> is <see langword="null" /> (Nothing in VB.NET).</exception>
        public ProfileConnection GetProfileConnectionMaximum(FieldAbsolutes fieldAbsolutes, IReadOnlyCollection<T> connectionItems)
        {
            if (fieldAbsolutes is null)
            {
                throw new ArgumentNullException(nameof(fieldAbsolutes));
            }

            if (connectionItems is null)
            {
                throw new ArgumentNullException(nameof(connectionItems));
            }
            else if (connectionItems.Count == 0)
            {
                throw new ArgumentException("Value cannot be an empty collection.", nameof(connectionItems));
            }

            // Keeps a candidate only when it is strictly farther than the best so far, so on a tie
            // the first connection in enumeration order wins.
            return GetProfileConnection(fieldAbsolutes, connectionItems, (double distance, double lastDistance) => distance > lastDistance);
        }

        /// <summary>
        /// Builds a start and an end connection for every distinct item and returns the one the
        /// filter prefers by distance from the lowest corner.
        /// </summary>
        private ProfileConnection GetProfileConnection(FieldAbsolutes fieldAbsolutes, IReadOnlyCollection<T> connectionItems, ProfileConnectionLocationFilter locationValidFilter)
        {
            var profileConnections = new List<ProfileConnection>();

            // Distinct uses the default equality of T, so repeated items add their two connections
            // only once.
            foreach (var item in connectionItems.Distinct())
            {
                // The factory may return null, and Location is read from every collected
                // connection further down.
                var profileConnection = _profileConnectionFactory.CreateStartConnection(fieldAbsolutes, item);
                profileConnections.Add(profileConnection);

                var profileConnectionEnd = _profileConnectionFactory.CreateEndConnection(fieldAbsolutes, item);
                profileConnections.Add(profileConnectionEnd);
            }

            // The reference point is the component-wise minimum of all connection locations, so it
            // need not coincide with any single connection; e.g. (0,5) and (3,1) give (0,1).
            var lowestLocation = profileConnections.Select(assignment => assignment.Location.Absolute).Aggregate(Vector2.Min);

            var lastDistance = 0d;
            ProfileConnection? highestProfileConnection = null;
            foreach (var profileConnection in profileConnections)
            {
                var profileConnectionLocation = profileConnection.Location.Absolute;
                var absoluteLocationDistance = (lowestLocation - profileConnectionLocation).Length();
                // The null check makes the first connection the seed, so lastDistance starting at
                // zero never decides the first pick.
                if (highestProfileConnection is null || locationValidFilter(absoluteLocationDistance, lastDistance))
                {
                    highestProfileConnection = profileConnection;
                    lastDistance = absoluteLocationDistance;
                }
            }

            return highestProfileConnection;
        }

        /// <summary>
        /// Returns true when distance should replace lastDistance as the current best.
        /// </summary>
        private delegate Boolean ProfileConnectionLocationFilter(Double distance, Double lastDistance);
    }
}
