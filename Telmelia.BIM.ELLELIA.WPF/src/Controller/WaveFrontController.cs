/*
 * Exports a construction as a Wavefront OBJ file plus a companion MTL file. The constructor fixes
 * the GDX factory configuration once from the symbol view and the two simplified-polygon flags.
 * CreateWaveFront builds a LogiKal coordinate system and fully updates an ElevationBridge. It
 * generates the fenestration geometry and only then asks for a target path. It returns false when
 * the dialog is cancelled or either file is locked, and true after writing. The geometry is
 * computed before the dialog, so cancelling still costs the whole generation.
 */
using System;
using System.Drawing;
using System.IO;
using Microsoft.Win32;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.ELLELIA.ElevationModel;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;
using Telmelia.BIM.ELLELIA.GDX;
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;

public sealed class WaveFrontController
{
    /// <summary>
    /// Built once in the constructor and reused for every export from this controller.
    /// </summary>
    private readonly FenestrationGdxFactory _fenestrationGdxFactory;

    public WaveFrontController(SymbolView symbolView, bool useSimplifiedPolygons, bool useSimplifiedPolygonsFallback)
    {
        FenestrationGdxConfiguration fenestrationGdxConfiguration =
            new FenestrationGdxConfiguration(symbolView, false, useSimplifiedPolygons, useSimplifiedPolygonsFallback);
            
        _fenestrationGdxFactory = new FenestrationGdxFactory(fenestrationGdxConfiguration);
    }

    public bool CreateWaveFront(Construction construction)
    {
        if (construction == null) throw new ArgumentNullException(nameof(construction));

        ElevationCoordinateSystem coordinateSystem = ElevationCoordinateSystem.CreateLogiKalCoordinateSystem(construction);
        ElevationBridge           bridge           = new(construction);
        // UpdateEverything fills the bridge's FenestrationElements before the factory reads them.
        bridge.UpdateElevation(ConstructionEvaluation.UpdateEverything);
            
        FenestrationGdxResult result = _fenestrationGdxFactory.Create(coordinateSystem.Transformation, bridge.FenestrationElements);

        SaveFileDialog dialog = new()
                                {
                                    AddExtension = true,
                                    OverwritePrompt = true,
                                    CheckPathExists = true,
                                    Filter = @"WaveFront Files|*.obj"
                                };

        if (dialog.ShowDialog() != true) return false;

        string objFileName     = dialog.FileName;
        // The MTL file shares the OBJ's path with only its extension replaced, for example
        // door.obj and door.mtl in the same folder.
        string mtlFileName     = Path.ChangeExtension(dialog.FileName, "mtl");

        // Both files are checked before anything is written. If either is locked, the method
        // returns false and shows no message.
        if (FileAccessHelper.IsLocked(objFileName) ||
            FileAccessHelper.IsLocked(mtlFileName)) return false;
            
        // The metal color follows the suite's material, falling back to a default, while glass
        // always uses the fixed default color.
        Color colorMetal = ColorDefaults.GetColorByMaterialOrDefault(construction.ElevationGridPayload.SystemContainer.Suite.Item.SuiteDefinition.Material);

        result.ExportWaveFrontToFile(objFileName, mtlFileName, LogiKalSimplificationLevel.Original, colorMetal, ColorDefaults.ColorMaterialGlass);
            
        return true;
    }
}
