using System;
using System.Collections.Generic;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.ProfileConnections;

namespace Telmelia.BIM.ELLELIA.ElevationModel.ProfileConnectionFactories
{
    /// <summary>
    /// Uses a cache for faster <see cref="ProfileConnection"/> creation
    /// </summary>
    /// <typeparam name="T">The class where the <see cref="ProfileConnection"/> are defined on</typeparam>
    /// <seealso cref="ProfileConnectionFactory{T}" />
    public sealed class ProfileConnectionFactoryCache<T> : ProfileConnectionFactory<T>
        where T : class
    {
        private readonly ProfileConnectionFactory<T> _profileConnectionFactory;

        /// <summary>
        /// Start and end connections are cached separately because one item has a distinct
        /// connection at each end.
        /// </summary>
        private readonly Dictionary<T, ProfileConnection?> _cachedStartProfileConnections;
        private readonly Dictionary<T, ProfileConnection?> _cachedEndProfileConnections;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileConnectionFactoryCache{T}"/> class.
        /// </summary>
        /// <param name="profileConnectionFactory">The profile connection factory.</param>
        /// <exception cref="ArgumentNullException"><paramref name="profileConnectionFactory"/> is <see langword="null" /> (Nothing in VB.NET).</exception>
        public ProfileConnectionFactoryCache(ProfileConnectionFactory<T> profileConnectionFactory)
            : this(profileConnectionFactory, EqualityComparer<T>.Default)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileConnectionFactoryCache{T}" /> class.
        /// </summary>
        /// <param name="profileConnectionFactory">The profile connection factory.</param>
        /// <param name="equalityComparer">The equality comparer.</param>
        /// <exception cref="ArgumentNullException"><paramref name="profileConnectionFactory"/> is <see langword="null" /> (Nothing in VB.NET).</exception>
        /// <exception cref="ArgumentNullException"><paramref name="equalityComparer"/> is <see langword="null" /> (Nothing in VB.NET).</exception>
        public ProfileConnectionFactoryCache(ProfileConnectionFactory<T> profileConnectionFactory, IEqualityComparer<T> equalityComparer)
        {
            // The comparer decides which items share a cache entry; the default one uses T's own
            // equality.
            if (equalityComparer is null)
            {
                throw new ArgumentNullException(nameof(equalityComparer));
            }

            _profileConnectionFactory = profileConnectionFactory ?? throw new ArgumentNullException(nameof(profileConnectionFactory));

            _cachedStartProfileConnections = new Dictionary<T, ProfileConnection?>(equalityComparer);
            _cachedEndProfileConnections = new Dictionary<T, ProfileConnection?>(equalityComparer);
        }

        /// <summary>
        /// Clears the cache
        /// </summary>
        public void ClearCache()
        {
            // Cached entries never expire on their own, so this must be called after the
            // underlying model changes.
            _cachedStartProfileConnections.Clear();
            _cachedEndProfileConnections.Clear();
        }

        /// <summary>
        /// Creates the profile connection at the start of a <see cref="ISystemLine" />
        /// </summary>
        /// <param name="fieldAbsolutes">The field basics.</param>
        /// <param name="connectionItem">The connection item.</param>
        /// <returns>
        /// The profile connection at the start of a <see cref="ISystemLine" />
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="fieldAbsolutes"/> is <see langword="null" /> (Nothing in VB.NET).</exception>
        /// <exception cref="ArgumentNullException"><paramref name="connectionItem"/> is <see langword="null" /> (Nothing in VB.NET).</exception>
        public override ProfileConnection? CreateStartConnection(FieldAbsolutes fieldAbsolutes, T connectionItem)
        {
            if (fieldAbsolutes is null)
            {
                throw new ArgumentNullException(nameof(fieldAbsolutes));
            }

            if (connectionItem is null)
            {
                throw new ArgumentNullException(nameof(connectionItem));
            }

            // The key is only the item: fieldAbsolutes is ignored on a hit, so a call with other
            // field data returns the first result until ClearCache. A null result is cached too
            // and is not recomputed.
            if (!_cachedStartProfileConnections.TryGetValue(connectionItem, out var profileConnection))
            {
                _cachedStartProfileConnections[connectionItem] = profileConnection = _profileConnectionFactory.CreateStartConnection(fieldAbsolutes, connectionItem);
            }

            return profileConnection;
        }

        /// <summary>
        /// Creates the profile connection at the end of a <see cref="ISystemLine" />
        /// </summary>
        /// <param name="fieldAbsolutes">The field basics.</param>
        /// <param name="connectionItem">The connection item.</param>
        /// <returns>
        /// The profile connection at the end of a <see cref="ISystemLine" />
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="fieldAbsolutes"/> is <see langword="null" /> (Nothing in VB.NET).</exception>
        /// <exception cref="ArgumentNullException"><paramref name="connectionItem"/> is <see langword="null" /> (Nothing in VB.NET).</exception>
        public override ProfileConnection? CreateEndConnection(FieldAbsolutes fieldAbsolutes, T connectionItem)
        {
            if (fieldAbsolutes is null)
            {
                throw new ArgumentNullException(nameof(fieldAbsolutes));
            }

            if (connectionItem is null)
            {
                throw new ArgumentNullException(nameof(connectionItem));
            }

            // Keyed only by item, like the start cache; a later call with different field data
            // returns the stored connection, null included.
            if (!_cachedEndProfileConnections.TryGetValue(connectionItem, out var profileConnection))
            {
                _cachedEndProfileConnections[connectionItem] = profileConnection = _profileConnectionFactory.CreateEndConnection(fieldAbsolutes, connectionItem);
            }

            return profileConnection;
        }

        /// <summary>
        /// Gets the construction
        /// </summary>
        public override Construction Construction => _profileConnectionFactory.Construction;

        /// <summary>
        /// Gets the construction site perspective that can be used to target the concrete <see cref="ProfileConnection" />.
        /// </summary>
        public override SectionPerspective? SectionPerspectiveTarget => _profileConnectionFactory.SectionPerspectiveTarget;

        /// <summary>
        /// Gets the type of the profile usage that can be used to target the concrete <see cref="ProfileConnection" />.
        /// </summary>
        public override ProfileUsageType ProfileUsageTypeTarget => _profileConnectionFactory.ProfileUsageTypeTarget;
    }
}
