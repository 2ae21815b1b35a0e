using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SharpShell.SharpPreviewHandler;
using Telmelia.BIM.Revit.PreviewHandler.Model;
using Telmelia.BIM.Revit.PreviewHandler.ZipUtil;

namespace Telmelia.BIM.Revit.PreviewHandler.Views;

/// <summary>
/// Shows one description card per named elevation of the projects in an L2B file. The cards are laid
/// horizontally while the pane is wider than tall and vertically otherwise.
/// </summary>
public partial class L2BPreviewHandlerControl : PreviewHandlerControl
{
    private static readonly Color DarkBackColor = Color.FromArgb(32, 32, 32);

    private IReadOnlyList<ProjectModel> _projects = Array.Empty<ProjectModel>();
    private ElementDescriptionOrientation _orientation = ElementDescriptionOrientation.None;

    public L2BPreviewHandlerControl()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Reads the projects of the L2B file and lays their cards onto the control.
    /// </summary>
    public void DoPreview(string selectedFilePath, bool isDarkmode)
    {
        // The cards take these colours from the control, as they set none of their own.
        if (isDarkmode)
        {
            BackColor = DarkBackColor;
            ForeColor = Color.White;
        }

        using (var zipHelper = new ZipHelper(selectedFilePath))
        {
            var projectRegistryImporter = new ProjectRegistryImporter();
            _projects = projectRegistryImporter.ImportProjects(zipHelper.ZipStreams, out var projects)
                ? projects
                : Array.Empty<ProjectModel>();
        }

        _orientation = ElementDescriptionOrientation.None;
        LayoutCards();
    }

    private void LayoutCards()
    {
        var orientation = ClientSize.Width > ClientSize.Height
            ? ElementDescriptionOrientation.Horizontal
            : ElementDescriptionOrientation.Vertical;

        if (orientation == _orientation)
            return;

        _orientation = orientation;

        flpCards.SuspendLayout();
        foreach (var card in flpCards.Controls.Cast<Control>().ToList())
            card.Dispose();
        flpCards.Controls.Clear();
        flpCards.Controls.AddRange(new PreviewCreator(orientation).CreateControls(_projects).ToArray());
        flpCards.ResumeLayout();
    }

    private void L2BPreviewHandlerControl_Resize(object sender, EventArgs e)
    {
        // Before the first preview there are no cards to lay.
        if (_orientation != ElementDescriptionOrientation.None)
            LayoutCards();
    }
}
