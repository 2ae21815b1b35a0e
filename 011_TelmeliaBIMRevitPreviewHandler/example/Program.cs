using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Telmelia.BIM.Revit.PreviewHandler.Example;

/// <summary>
/// Plays the shell for the L2B preview handler: hands it the selected file and shows the preview
/// control it returns in a form.
/// Usage: L2BPreviewExample.exe [file.L2B]; without a path a sample L2B file is written to the temp folder.
/// </summary>
internal static class Program
{
    [STAThread]
    private static int Main(string[] args)
    {
        var filePath = args.Length > 0 ? args[0] : SampleL2BWriter.Write(Path.Combine(Path.GetTempPath(), "Sample.L2B"));
        if (!File.Exists(filePath))
        {
            Console.Error.WriteLine($"File not found: {filePath}");
            return 1;
        }

        Application.EnableVisualStyles();

        var previewHandler = new L2BPreviewHandler();
        previewHandler.Initialize(filePath);

        var form = new Form
        {
            Text = $"L2B preview - {Path.GetFileName(filePath)}",
            ClientSize = new Size(960, 620),
            StartPosition = FormStartPosition.Manual,
            Location = new Point(0, 0)
        };

        var previewControl = previewHandler.ShowPreview();
        previewControl.Dock = DockStyle.Fill;
        form.Controls.Add(previewControl);

        Console.WriteLine($"Previewing {filePath}");
        Application.Run(form);
        return 0;
    }
}
