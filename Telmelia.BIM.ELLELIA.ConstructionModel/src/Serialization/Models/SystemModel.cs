/*
 * Serialized suite reference: suite id, group id (-1 when there is no group), the two definition
 * guids and the identifier of the data accessor container.
 */
namespace Telmelia.BIM.ELLELIA.ConstructionModel.Serialization.Models
{
    // ReSharper disable once InconsistentNaming
    public sealed class SystemModel
    {
        public int SuiteId { get; set; } = -1;
        public int GroupId { get; set; } = -1;
        public Guid PermanentGuid { get; set; }
        public Guid RandomGuid { get; set; }
        public Guid DatabaseUniqueIdentifier { get; set; }
    }
}
