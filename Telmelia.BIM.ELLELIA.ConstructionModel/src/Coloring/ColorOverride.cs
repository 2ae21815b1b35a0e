/*
 * Records saying whether the outside and inside colors are overridden; each default turns the
 * override off and carries a null color.
 */
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;

public sealed record ColorOverride(bool UseOverride, ModelColor OverrideColor)
{
    public static ColorOverride Default => new(false, null);
}

public sealed record ColorOverrides(ColorOverride Outside, ColorOverride Inside)
{
    public static ColorOverrides Default => new(ColorOverride.Default, ColorOverride.Default);
}
