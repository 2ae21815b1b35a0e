/*
 * Stores one parameter read from the database: its id, the target and type it applies to, and its
 * value as a MimeText. Only the value is null-checked, and the id and enums are kept unchanged.
 */
namespace Telmelia.BIM.ELLELIA.Database.Model;

public sealed class DatabaseParameter : IDatabaseItem
{
    public DatabaseParameter(
        int id,
        DatabaseParameterTarget parameterTarget,
        DatabaseParameterType parameterType,
        MimeText parameterValue)
    {
        Id = id;
        ParameterTarget = parameterTarget;
        ParameterType = parameterType;
        this.ParameterValue = parameterValue ?? throw new ArgumentNullException(nameof(parameterValue));
    }

    public int Id { get; }
    public DatabaseParameterTarget ParameterTarget { get; }
    public DatabaseParameterType ParameterType { get; }
    public MimeText ParameterValue { get; }
}
