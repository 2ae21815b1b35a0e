/*
 * Holds one project's data: its metadata, name, Guid, quotation and job numbers, person in charge
 * and addresses. Every value is immutable once constructed.
 */
namespace Telmelia.BIM.Revit.Core.ElevationModels;

public sealed class Project
{
    public Metadata Metadata { get; }

    public string ProjectName { get; }

    public Guid ProjectGuid { get; }

    public string QuotationNumber { get; }

    public string JobNumber { get; }

    public string PersonInCharge { get; }

    public Addresses Addresses { get; }

    /// <summary>
    /// Every reference argument must be non-null, so string fields are at worst empty, never null.
    /// The project Guid isn't checked and may be Guid.Empty.
    /// </summary>
    public Project(Metadata metadata, string projectName, Guid projectGuid, string quotationNumber, string jobNumber, string personInCharge, Addresses addresses)
    {
        Metadata = metadata ?? throw new ArgumentNullException(nameof(metadata));
        ProjectName = projectName ?? throw new ArgumentNullException(nameof(projectName));
        ProjectGuid = projectGuid;
        QuotationNumber = quotationNumber ?? throw new ArgumentNullException(nameof(quotationNumber));
        JobNumber = jobNumber ?? throw new ArgumentNullException(nameof(jobNumber));
        PersonInCharge = personInCharge ?? throw new ArgumentNullException(nameof(personInCharge));
        Addresses = addresses ?? throw new ArgumentNullException(nameof(addresses));
    }
}
