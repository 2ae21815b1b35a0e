/*
 * Settable group record; Emails is typed as a list of objects, unlike Person, which uses a list of
 * Mail entries.
 */
namespace Telmelia.BIM.ELLELIA.Account.MemberRelationModel
{
    using System.Collections.Generic;

    public sealed class Group
    {
        public string Id { get; set; }

        public string TaxId { get; set; }

        public string GroupName { get; set; }

        public string Description { get; set; }

        public GroupType GroupType { get; set; }

        public List<object> Emails { get; set; }
    }
}
