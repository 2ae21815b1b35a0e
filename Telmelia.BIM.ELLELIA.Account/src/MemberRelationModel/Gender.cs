/*
 * Mutable id and name pair with no validation on either property.
 */
namespace Telmelia.BIM.ELLELIA.Account.MemberRelationModel
{
    public sealed class Gender
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
