/*
 * Immutable pair of client program version and domain id; the constructor rejects null for either,
 * so both are always set.
 */
namespace Telmelia.BIM.ELLELIA.Account.Login
{
    using System;

    public sealed class ApplicationInfo
    {
        public Version Version { get; }

        public string DomainId { get; }

        public ApplicationInfo(Version version, string domainId)
        {
            this.Version = version ?? throw new ArgumentNullException(nameof(version));

            this.DomainId = domainId ?? throw new ArgumentNullException(nameof(domainId));
        }
    }
}
