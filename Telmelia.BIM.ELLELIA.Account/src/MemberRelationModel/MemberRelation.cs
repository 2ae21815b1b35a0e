/*
 * Links a Person to a Group under a RelationType, with separate blocking flags for the person and
 * the group.
 */
namespace Telmelia.BIM.ELLELIA.Account.MemberRelationModel
{
    public sealed class MemberRelation
    {
        public string Id { get; set; }

        public Person Person { get; set; }

        public Group Group { get; set; }

        public RelationType RelationType { get; set; }

        public bool IsBlockedByPerson { get; set; }

        public bool IsBlockedByGroup { get; set; }
    }
}
