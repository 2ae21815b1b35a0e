/*
 * Base for anything placed in a panel; IsFollowedBySplitter is its only shared setting.
 */
namespace Telmelia.BIM.Revit.Core.PluginModels
{
	public abstract class PanelItemModel
	{
		public bool IsFollowedBySplitter { get; set; }
	}
}
