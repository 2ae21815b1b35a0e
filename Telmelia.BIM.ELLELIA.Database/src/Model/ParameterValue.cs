/*
 * One named value of a parameter, linked to the ParameterDefinition it belongs to. Both the name
 * and the definition are required, while the id is stored unchecked.
 */
namespace Telmelia.BIM.ELLELIA.Database.Model;

public sealed class ParameterValue : IDatabaseItem
{
    /// <inheritdoc />
    public int Id { get; }

    public string Name { get; }
    public ParameterDefinition ParameterDefinition { get; }

    public ParameterValue(
        int id,
        string name,
        ParameterDefinition parameterDefinition)
    {
        Id = id;
        Name = name ?? throw new ArgumentNullException(nameof(name));

        this.ParameterDefinition = parameterDefinition ??
                                   throw new ArgumentNullException(nameof(parameterDefinition));
    }
}
