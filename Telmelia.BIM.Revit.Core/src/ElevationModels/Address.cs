/*
 * Holds eleven text fields of a postal and contact address in an object that cannot change after
 * construction. The constructor rejects null for every field, so each property is non-null for the
 * object's whole lifetime. A shared Empty instance has every field set to string.Empty.
 */
using System;

namespace Telmelia.BIM.Revit.Core.ElevationModels
{
    public sealed class Address
    {
        public Address(
            string salutation,
            string name1,
            string name2,
            string street,
            string city,
            string country,
            string fao,
            string phone1,
            string phone2,
            string telefax,
            string eMail)
        {
            // Arguments are checked in parameter order, so when several are null the exception
            // names the first of them. Empty strings are accepted, which is how Empty is built.
            Salutation = salutation ?? throw new ArgumentNullException(nameof(salutation));
            Name1 = name1 ?? throw new ArgumentNullException(nameof(name1));
            Name2 = name2 ?? throw new ArgumentNullException(nameof(name2));
            Street = street ?? throw new ArgumentNullException(nameof(street));
            City = city ?? throw new ArgumentNullException(nameof(city));
            Country = country ?? throw new ArgumentNullException(nameof(country));
            Fao = fao ?? throw new ArgumentNullException(nameof(fao));
            Phone1 = phone1 ?? throw new ArgumentNullException(nameof(phone1));
            Phone2 = phone2 ?? throw new ArgumentNullException(nameof(phone2));
            Telefax = telefax ?? throw new ArgumentNullException(nameof(telefax));
            EMail = eMail ?? throw new ArgumentNullException(nameof(eMail));
        }

        public string Salutation { get; }
        public string Name1 { get; }
        public string Name2 { get; }
        public string Street { get; }
        public string City { get; }
        public string Country { get; }
        public string Fao { get; }
        public string Phone1 { get; }
        public string Phone2 { get; }
        public string Telefax { get; }
        public string EMail { get; }

        /// <summary>
        /// This is one shared instance, and the class does not override equality. A reference
        /// comparison with Address.Empty therefore matches only this object, not a separately built
        /// Address whose fields are all empty.
        /// </summary>
        public static Address Empty { get; } = new Address(
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty);
    }
}
