/*
 * Describes a connection that belongs to one suite by combining a profile type, an insertion type,
 * a connection type and a passing orientation. The constructor does no validation, so every value,
 * including the id, is stored exactly as passed.
 */
using Telmelia.BIM.ELLELIA.Database.Model.Miter;

namespace Telmelia.BIM.ELLELIA.Database.Model;

public sealed class Connection : IDatabaseItem
{
    public Connection(
        int id,
        int suiteId,
        ProfileType profileType,
        InsertionType insertionType,
        ConnectionType connectionType,
        PassingOrientation passingOrientation)
    {
        Id = id;
        SuiteId = suiteId;
        ProfileType = profileType;
        InsertionType = insertionType;
        ConnectionType = connectionType;
        PassingOrientation = passingOrientation;
    }

    /// <inheritdoc />
    public int Id { get; }

    public int SuiteId { get; }
    public ProfileType ProfileType { get; }
    public InsertionType InsertionType { get; }
    public ConnectionType ConnectionType { get; }
    public PassingOrientation PassingOrientation { get; }
}
