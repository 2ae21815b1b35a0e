/*
 * One email entry of a person; the primary and confirmed flags default to false.
 */
namespace Telmelia.BIM.ELLELIA.Account.MemberRelationModel
{
    public sealed class Mail
    {
        public string Id { get; set; }

        public string Email { get; set; }

        public bool IsPrimary { get; set; }

        public bool IsConfirmed { get; set; }
    }
}
