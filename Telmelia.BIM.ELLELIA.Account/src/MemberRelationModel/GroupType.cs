/*
 * Mutable id and name pair; both properties start at their defaults.
 */
namespace Telmelia.BIM.ELLELIA.Account.MemberRelationModel
{
    public sealed class GroupType
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
