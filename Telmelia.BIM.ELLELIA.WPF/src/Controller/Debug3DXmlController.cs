/*
 * Debug helpers that turn a construction into a fenestration GDX result and expose its 3D XML,
 * either as text or in an external viewer. Both public methods build the result through the same
 * private factory method, which refreshes the elevation first. Visualize goes through a temporary
 * file and waits for the viewer before deleting it.
 */
using System;
using System.IO;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ElevationModel;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;
using Telmelia.BIM.ELLELIA.GDX;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Shared.Process;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller
{
    public sealed class Debug3DXmlController
    {
        public Debug3DXmlController(string customizationDirectoryPath)
        {
            _customizationDirectoryPath = customizationDirectoryPath ?? throw new ArgumentNullException(nameof(customizationDirectoryPath));
        }

        public void OpenText(Construction construction, SymbolView symbolView, bool useSimplifiedPolygons, bool useSimplifiedPolygonsFallback)
        {
            if (construction is null) throw new ArgumentNullException(nameof(construction));

            var fenestrationGdxResult = CreateFenestrationGdxResult(construction, symbolView, useSimplifiedPolygons, useSimplifiedPolygonsFallback);
            fenestrationGdxResult.Export3DXmlToString(out var content);
            // The exported string is handed to the launcher together with "xml" as its content
            // type.
            VsCodeLauncher.OpenText(content, "xml");
        }

        public void Visualize(Construction construction, SymbolView symbolView, bool useSimplifiedPolygons, bool useSimplifiedPolygonsFallback)
        {
            if (construction is null) throw new ArgumentNullException(nameof(construction));

            // The viewer executable is looked for in a DebugViewer subfolder of the customization
            // directory. If it is absent, the user is shown the full path and nothing is exported.
            var path = Path.Combine(_customizationDirectoryPath, "DebugViewer\\Telmelia.BIM.Gdx.Viewer.exe");
            if (!File.Exists(path))
            {
                CustomMessageBox.Show("Unable to find DebugViewer3D at: " + Environment.NewLine + path, string.Empty);
                return;
            }

            // Path.GetTempFileName creates an empty file with a unique name, which the export then
            // fills.
            var tempDxFilePath = Path.GetTempFileName();
            var fenestrationGdxResult = CreateFenestrationGdxResult(construction, symbolView, useSimplifiedPolygons, useSimplifiedPolygonsFallback);
            fenestrationGdxResult.Export3DXmlToFile(tempDxFilePath);

            var writer = new ArgumentWriter('?');
            writer.AddParameter(tempDxFilePath);

            using (var launcher = new ProcessLauncher(LoggerSingleton.Instance))
            {
                // Waiting for exit keeps the file in place while the viewer may still read it. If
                // the launch fails, the file is deleted at once.
                if (launcher.Launch(path, writer))
                {
                    launcher.WaitForExit();
                }
            }
            File.Delete(tempDxFilePath);
        }
        
        // private
        
        private static FenestrationGdxResult CreateFenestrationGdxResult(Construction construction, SymbolView symbolView, bool useSimplifiedPolygons, bool useSimplifiedPolygonsFallback)
        {
            // The elevation is updated with UpdateEverything before FenestrationElements is read,
            // so the GDX reflects the construction's current state.
            var elevationBridge = new ElevationBridge(construction);
            elevationBridge.UpdateElevation(ConstructionEvaluation.UpdateEverything);
            var elevationCoordinateSystem = ElevationCoordinateSystem.CreateLogiKalCoordinateSystem(construction);
            var gdxFactory = new FenestrationGdxFactory(new FenestrationGdxConfiguration(symbolView, false, useSimplifiedPolygons, useSimplifiedPolygonsFallback));
            return gdxFactory.Create(elevationCoordinateSystem.Transformation, elevationBridge.FenestrationElements);
        }

        // fields

        private readonly string _customizationDirectoryPath;
    }
}
