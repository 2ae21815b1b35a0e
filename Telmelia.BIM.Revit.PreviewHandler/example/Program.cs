using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Telmelia.BIM.Revit.PreviewHandler.Example;

/// <summary>
/// Plays the shell for the L2B preview handler: hands it the selected file and shows the preview
/// control it returns in a form.
/// Usage: L2BPreviewExample.exe file.L2B
/// </summary>
internal static class Program
{
    [STAThread]
    private static int Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.Error.WriteLine("Usage: L2BPreviewExample.exe file.L2B");
            return 1;
        }

        var filePath = args[0];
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
