namespace Telmelia.BIM.ELLELIA.ConstructionModel;

/// <summary>
/// Names shared by the construction files: the glazing element that holds the glass and panel
/// fillings, and the attribute that holds a filling's construction value.
/// </summary>
public static class Constants
{
    public const string Glazing = nameof(Glazing);

    public const string Value = nameof(Value);
}
