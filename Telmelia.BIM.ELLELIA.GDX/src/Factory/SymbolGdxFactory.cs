/*
 * Emits the symbol drawing of a fenestration symbol element as a single insertion-symbol payload
 * node. The symbol view chosen in the shared converter's configuration selects which geometry is
 * drawn. Each contour of that geometry is moved by the element's placement matrix and becomes one
 * open path at the element's depth.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Gdx.Graph.Core;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;

namespace Telmelia.BIM.ELLELIA.GDX.Factory;

public sealed class SymbolGdxFactory : IFenestrationElementGdxFactory
{
    private readonly SectionGeometryGdxConverter _sectionGeometryConverter;


    public SymbolGdxFactory(SectionGeometryGdxConverter sectionGeometryConverter)
    {
        _sectionGeometryConverter = sectionGeometryConverter ?? throw new ArgumentNullException(nameof(sectionGeometryConverter));
    }


    /// <summary>
    /// Only SymbolElement instances are accepted; CreateNodes relies on the caller having checked
    /// this.
    /// </summary>
    public bool Supports(FenestrationElement fenestrationElement)
    {
        return fenestrationElement is SymbolElement;
    }

    /// <summary>
    /// An iterator method, so both argument checks run only when the result is first enumerated,
    /// not at the call. Each enumeration creates a new node with a new Guid.
    /// </summary>
    public IEnumerable<Node> CreateNodes(Matrix3x2 coordinateSystem, FenestrationElement fenestrationElement)
    {
        if (fenestrationElement == null) throw new ArgumentNullException(nameof(fenestrationElement));
        if (fenestrationElement is not SymbolElement symbolElement) throw new ArgumentNullException(nameof(symbolElement));

        var symbolView = _sectionGeometryConverter.Configuration.SymbolView;
        // Looks up the geometry for the configured view.
        var gdxSymbolGeometry = symbolElement.SymbolDescription.SymbolGeometry[symbolView];

        var gdxInsertionSymbolPaths = new List<InsertionSymbolPath>();

        foreach (var symbolContour in gdxSymbolGeometry.Path)
        {
            // Every path gets a style built the same way from the geometry's back and front
            // patterns.
            var style = new InsertionSymbolPathStyle(1f, gdxSymbolGeometry.BackPattern, gdxSymbolGeometry.FrontPattern);

            // Points are transformed into placed coordinates before conversion; closeContour false
            // leaves the path open between last and first point.
            var gdxInsertionSymbolPath = new InsertionSymbolPath(ValueGdxConverter.ContourToPath(symbolContour.Select(vector => Vector2.Transform(vector, coordinateSystem)).ToList(),
                symbolElement.LayerData.DepthAxis, false), style);

            gdxInsertionSymbolPaths.Add(gdxInsertionSymbolPath);

        }

        var symbol = new InsertionSymbol()
        {
            Paths = gdxInsertionSymbolPaths,
        };

        // Exactly one node is yielded, holding the paths of all contours.
        yield return new PayloadNode<InsertionSymbol>(Guid.NewGuid(), symbol);

    }

}
