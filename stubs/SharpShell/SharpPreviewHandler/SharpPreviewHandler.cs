// Stand-in for SharpShell's SharpPreviewHandler (not the real SharpShell library). The real framework is a COM
// server the Windows shell loads; here a host program plays the shell: it hands over the selected file with
// Initialize and asks for the preview control with ShowPreview.
namespace SharpShell.SharpPreviewHandler
{
    public abstract class SharpPreviewHandler
    {
        /// <summary>The path of the file the shell selected, or null before the host handed one over.</summary>
        protected string SelectedFilePath { get; private set; }

        /// <summary>Host side: the shell hands over the selected file.</summary>
        public void Initialize(string selectedFilePath)
        {
            SelectedFilePath = selectedFilePath;
        }

        /// <summary>Host side: the shell asks for the preview; the returned control is what its pane shows.</summary>
        public PreviewHandlerControl ShowPreview()
        {
            return DoPreview();
        }

        /// <summary>Builds the control that shows the preview of <see cref="SelectedFilePath" />.</summary>
        protected abstract PreviewHandlerControl DoPreview();
    }
}
