/*
 * Registers a SharpShell preview handler for files with the .L2B extension; when the shell asks
 * for a preview, it passes the selected file path and the user's dark-mode setting to an
 * L2BPreviewHandlerControl.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Telmelia.BIM.Revit.PreviewHandler.Views;
using SharpShell.Attributes;
using SharpShell.SharpPreviewHandler;

namespace Telmelia.BIM.Revit.PreviewHandler;

[ComVisible(true)]
[COMServerAssociation(AssociationType.FileExtension, ".L2B")]
[DisplayName("NORDATOR *.L2B Preview Handler")]
[Guid("e29e5fb3-4265-4383-a3c2-930022922147")]
[ProgId("Telmelia.BIM.Revit.L2BPreviewHandler")]
[PreviewHandler(DisableLowILProcessIsolation = false)]
public sealed class L2BPreviewHandler : SharpPreviewHandler
{
    /// <summary>
    ///     Does the preview.
    /// </summary>
    /// <returns>A <see cref="L2BPreviewHandlerControl" /> used for the preview.</returns>
    protected override PreviewHandlerControl DoPreview()
    {
        var isDarkmode = UserDesignHandler.IsUserInDarkmode();

        var previewHandlerControl = new L2BPreviewHandlerControl();

        // With no selected path the control is returned unfilled, so the pane shows an empty
        // control instead of failing.
        if (!string.IsNullOrEmpty(SelectedFilePath))
            previewHandlerControl.DoPreview(SelectedFilePath, isDarkmode);

        return previewHandlerControl;
    }
}
