/*
 * Pairs a parameter definition id with its name, and the name must not be null.
 */
namespace Telmelia.BIM.ELLELIA.Database.Model;

public sealed class ParameterDefinition : IDatabaseItem
{
    public ParameterDefinition(int id, string name)
    {
        Id = id;
        Name = name ?? throw new ArgumentNullException(nameof(name));
    }

    /// <inheritdoc />
    public int Id { get; }
    public string Name { get; }
}
