/*
 * Builds one construction-module root node from a list of fenestration elements. Each element is
 * offered to a fixed list of per-kind factories that share one section geometry converter built
 * from the configuration. Every factory whose Supports returns true appends its nodes to the root.
 * Elements that no factory supports are skipped without error.
 */
using System.Numerics;

using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Gdx.Graph.Core;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.GDX.Factory;

namespace Telmelia.BIM.ELLELIA.GDX;

public sealed class FenestrationGdxFactory
{
    private readonly SectionGeometryGdxConverter _sectionGeometryGdxConverter;
    private readonly IReadOnlyList<IFenestrationElementGdxFactory> _fenestrationElementGdxFactories;

    /// <summary>
    /// This property exposes the configuration the converter was built with, so it stays in step
    /// with what the factories use.
    /// </summary>
    public FenestrationGdxConfiguration Configuration => _sectionGeometryGdxConverter.Configuration;

    public FenestrationGdxFactory(FenestrationGdxConfiguration configuration)
    {
        _sectionGeometryGdxConverter = new(configuration);
        // For each element, nodes from these factories are appended in this order.
        _fenestrationElementGdxFactories =
        [
            new ProfileGdxFactory(_sectionGeometryGdxConverter),
            new FillingGdxFactory(_sectionGeometryGdxConverter),
            new SymbolGdxFactory(_sectionGeometryGdxConverter)
        ];
    }

    public FenestrationGdxResult Create(Matrix3x2 coordinateSystem, IReadOnlyList<FenestrationElement> fenestrationElements)
    {
        if (fenestrationElements is null)
        {
            throw new ArgumentNullException(nameof(fenestrationElements));
        }

        // Each call creates a new root with a fresh Guid, and the result uses that Guid as its
        // unique identifier.
        PayloadNode<ConstructionModule> constructionNode = new(Guid.NewGuid(), new ConstructionModule());

        foreach (FenestrationElement fenestrationElement in fenestrationElements)
        {
            foreach (IFenestrationElementGdxFactory factory in _fenestrationElementGdxFactories)
            {
                if (factory.Supports(fenestrationElement))
                {
                    // The coordinate system is passed unchanged to every factory, so all nodes
                    // share one frame.
                    foreach (Node node in factory.CreateNodes(coordinateSystem, fenestrationElement))
                    {
                        constructionNode.Controller.Children.Add(node);
                    }
                }
            }
        }

        return new(constructionNode);
    }
}
