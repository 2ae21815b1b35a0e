/*
 * Plain button that adds nothing to ButtonModel and can also be nested in groups.
 */
namespace Telmelia.BIM.Revit.Core.PluginModels
{
	public sealed class PushButtonModel : ButtonModel
	{
	}
}
