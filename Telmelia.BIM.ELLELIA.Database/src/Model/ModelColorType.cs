/*
 * A model's colour comes either from a RAL colour or from a foil.
 */
namespace Telmelia.BIM.ELLELIA.Database.Model
{
    public enum ModelColorType
    {
        RalColor,
        Foil
    }
}
