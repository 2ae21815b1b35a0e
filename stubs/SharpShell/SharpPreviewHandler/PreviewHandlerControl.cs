// Stand-in for SharpShell's PreviewHandlerControl (not the real SharpShell library): the WinForms control a
// preview handler returns and the host shows in its preview pane.
using System.Windows.Forms;

namespace SharpShell.SharpPreviewHandler
{
    public abstract class PreviewHandlerControl : UserControl
    {
    }
}
