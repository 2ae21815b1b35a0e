/*
 * Filling ids for glazing and panel, each -1 by default.
 */
namespace Telmelia.BIM.ELLELIA.ConstructionModel.Serialization.Models
{
    public sealed class FillingModel
    {
        public int GlassId { get; set; } = -1;
        public int PanelId { get; set; } = -1;
    }
}
