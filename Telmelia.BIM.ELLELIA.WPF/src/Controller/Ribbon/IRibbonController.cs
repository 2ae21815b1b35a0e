/*
 * Ribbon controller contract: rebuild or refresh control content, and attach or detach events.
 */
namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller.Ribbon
{
	public interface IRibbonController
	{
		void RecreateControlContent(RibbonRecreationData recreationData);

		void UpdateControlContent();

		void RegisterControlEvents();

		void UnregisterControlEvents();
	}
}
