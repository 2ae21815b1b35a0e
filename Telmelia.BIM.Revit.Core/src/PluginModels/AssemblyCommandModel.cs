/*
 * Command variant that points to an assembly location and a full class name.
 */
namespace Telmelia.BIM.Revit.Core.PluginModels
{
	public sealed class AssemblyCommandModel : CommandModel
	{
		public string AssemblyLocation { get; set; } = string.Empty;
		public string FullClassName { get; set; } = string.Empty;
	}
}
