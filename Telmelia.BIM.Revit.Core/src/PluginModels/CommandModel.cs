/*
 * Empty base for the command kinds stored in PluginModel.Commands, which are told apart by type.
 */
namespace Telmelia.BIM.Revit.Core.PluginModels
{
	public abstract class CommandModel
	{
	}
}
