/*
 * Mutable id and name pair with no validation; MemberRelation uses it.
 */
namespace Telmelia.BIM.ELLELIA.Account.MemberRelationModel
{
    public sealed class RelationType
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
