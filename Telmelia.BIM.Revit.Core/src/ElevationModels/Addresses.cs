/*
 * Groups four Address objects for the customer, project, shipping and architect roles. All four
 * must be non-null, so code reading any role can use it without a null check.
 */
using System;

namespace Telmelia.BIM.Revit.Core.ElevationModels
{
    public sealed class Addresses
    {
        public Addresses(
            Address customer,
            Address project,
            Address shipping,
            Address architect)
        {
            Customer = customer ?? throw new ArgumentNullException(nameof(customer));
            Project = project ?? throw new ArgumentNullException(nameof(project));
            Shipping = shipping ?? throw new ArgumentNullException(nameof(shipping));
            Architect = architect ?? throw new ArgumentNullException(nameof(architect));
        }

        public Address Customer { get; }
        public Address Project { get; }
        public Address Shipping { get; }
        public Address Architect { get; }

        /// <summary>
        /// All four roles point to the same shared Address.Empty instance, not to four separate
        /// copies.
        /// </summary>
        public static Addresses Empty { get; } = new Addresses(
            Address.Empty,
            Address.Empty,
            Address.Empty,
            Address.Empty);
    }
}
