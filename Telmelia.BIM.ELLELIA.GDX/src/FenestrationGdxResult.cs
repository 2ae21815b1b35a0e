/*
 * Wraps a finished construction root node and writes it out either as indented 3D XML or as a
 * WaveFront object and material pair. The file and string variants both go through the stream
 * methods. The WaveFront path tessellates profiles and glass panes at one chosen simplification
 * level and resolves default surface colors per material.
 */
using System.Drawing;
using System.Xml;

using Telmelia.BIM.Shared.DataModel;
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Gdx.Construction.Materials;
using Telmelia.BIM.Gdx.Exchange.LegacyXml.Writer;
using Telmelia.BIM.Gdx.Exchange.WaveFront.Writer;
using Telmelia.BIM.Gdx.Graph.Core;
using Telmelia.BIM.Gdx.Provider.Materials;
using Telmelia.BIM.Gdx.Provider.Strategies.Tesselation;
using Telmelia.BIM.Gdx.Provider.Tesselation;
using Telmelia.BIM.Gdx.Provider.Tesselation.Wireframes;
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.ELLELIA.GDX;

public sealed class FenestrationGdxResult : IUniqueIdentifiable
{
    private readonly Node _constructionNode;

    public FenestrationGdxResult(Node constructionNode)
    {
        _constructionNode = constructionNode ?? throw new ArgumentNullException(nameof(constructionNode)); ;
    }

    /// <summary>
    /// Identity comes from the root node and is not stored separately.
    /// </summary>
    public Guid UniqueIdentifier => _constructionNode.Id;

    public void Export3DXmlToString(out string content)
    {
        using (MemoryStream memoryStream = new())
        {
            // Export3DXmlToStream disposes its writer before returning, which flushes the XML into
            // the memory stream before it is read back.
            Export3DXmlToStream(memoryStream);
            // Rewinding is required here; without it ReadToEnd starts at the end and returns an
            // empty string.
            memoryStream.Position = 0;

            // The reader decodes as UTF-8 with byte-order-mark detection, matching the encoding of
            // the writer.
            using (StreamReader streamReader = new(memoryStream, System.Text.Encoding.UTF8, true, 4096, true))
            {
                content = streamReader.ReadToEnd();
            }
        }
    }

    public void Export3DXmlToFile(string filename)
    {
        if (string.IsNullOrEmpty(filename))
        {
            throw new ArgumentException($"{nameof(filename)} cannot be null or empty.");
        }

        using FileStream fileStream = new(filename, FileMode.Create);

        // FileMode.Create overwrites any existing file, and the stream is closed when the method
        // returns.
        Export3DXmlToStream(fileStream);
    }

    public void Export3DXmlToStream(Stream stream)
    {
        if (stream is null)
        {
            throw new ArgumentNullException(nameof(stream));
        }

        using StreamWriter writer = new(stream, System.Text.Encoding.UTF8, 4096, true);

        XmlWriterSettings settings = new()
        {
            Indent = true
        };

        // The StreamWriter above is opened with leaveOpen, so the caller's stream stays usable.
        // Its disposal at the end of the method flushes the buffered XML into that stream.
        Pm3DXmlWriter xmlWriter = new(writer, settings);

        xmlWriter.Write(_constructionNode);
    }

    public void ExportWaveFrontToFile(
        string filenameObj,
        string filenameMtl,
        LogiKalSimplificationLevel simplificationLevel,
        Color defaultProfileColor,
        Color defaultGlassColor)
    {
        // Both names are validated before either file is opened, so a bad argument never creates a
        // file.
        if (string.IsNullOrEmpty(filenameObj))
        {
            throw new ArgumentException($"{nameof(filenameObj)} cannot be null or empty.");
        }

        if (string.IsNullOrEmpty(filenameMtl))
        {
            throw new ArgumentException($"{nameof(filenameMtl)} cannot be null or empty.");
        }

        using FileStream objectStream = File.Open(filenameObj, FileMode.Create, FileAccess.ReadWrite);
        using FileStream materialStream = File.Open(filenameMtl, FileMode.Create, FileAccess.ReadWrite);

        // The identifiers are the file names without folder and extension; for example
        // out/window.obj gives window.
        ExportWaveFrontToStream(
            objectStream,
            materialStream,
            Path.GetFileNameWithoutExtension(filenameObj),
            Path.GetFileNameWithoutExtension(filenameMtl),
            simplificationLevel,
            defaultProfileColor,
            defaultGlassColor);
    }

    public void ExportWaveFrontToStream(
        Stream streamObj,
        Stream streamMtl,
        string identifierObj,
        string identifierMtl,
        LogiKalSimplificationLevel simplificationLevel,
        Color defaultProfileColor,
        Color defaultGlassColor)
    {
        if (streamObj is null)
        {
            throw new ArgumentNullException(nameof(streamObj));
        }

        if (streamMtl is null)
        {
            throw new ArgumentNullException(nameof(streamMtl));
        }

        if (string.IsNullOrEmpty(identifierObj))
        {
            throw new ArgumentException($"{nameof(identifierObj)} cannot be null or empty.");
        }

        if (string.IsNullOrEmpty(identifierMtl))
        {
            throw new ArgumentException($"{nameof(identifierMtl)} cannot be null or empty.");
        }

        // A single compound tesselator handles both profile shapes and glass panes, and glass
        // panes are meshed without any wireframe.
        CompoundTesselator shapeTesselator = new()
        {
            new ProfileTesselatorPart(),
            new GlassPaneTesselatorPart
            {
                GetWireframeStrategy = _ => NoWireframe.Singleton,
            }
        };

        // The selector ignores its input and always requests the simplification level the caller
        // passed in.
        TesselationStrategy tesselationStrategy = new(_ => [simplificationLevel]);
        // LogiKal levels by detail: Installation One, Assembly Two, Profile Three, Quadrangle Four,
        // Box (bounding box) Five, None (no simplification) Original.
        tesselationStrategy.Add(LogiKalSimplificationLevel.One, shapeTesselator);
        // Every level is registered with the same tesselator, so whichever level is requested
        // finds a matching entry.
        tesselationStrategy.Add(LogiKalSimplificationLevel.Two, shapeTesselator);
        tesselationStrategy.Add(LogiKalSimplificationLevel.Three, shapeTesselator);
        tesselationStrategy.Add(LogiKalSimplificationLevel.Four, shapeTesselator);
        tesselationStrategy.Add(LogiKalSimplificationLevel.Five, shapeTesselator);
        tesselationStrategy.Add(LogiKalSimplificationLevel.Original, shapeTesselator);

        SurfaceColor profileColor = new(defaultProfileColor, "DefaultProfileColor");
        SurfaceColor glassColor = new(defaultGlassColor, "DefaultGlassColor");

        // Glass maps to the glass color and every other listed material maps to the profile color.
        // Both colors carry fixed names.
        SurfaceResolver surfaceResolver = new()
        {
            DefaultColors =
            {
                { Material.Undefined, profileColor },
                { Material.Aluminium, profileColor },
                { Material.Steel, profileColor },
                { Material.Timber, profileColor },
                { Material.Glass, glassColor },
                { Material.Plastic, profileColor },
                { Material.Rubber, profileColor },
                { Material.Other, profileColor },
            },
        };

        // Each target pairs an identifier and a stream with the component that fills it: the
        // tessellation strategy for the object output and the surface resolver for the material
        // output.
        WavefrontConfiguration configuration = new()
        {
            ObjectFormatTarget = new(identifierObj, streamObj, tesselationStrategy),
            MaterialFormatTarget = new(identifierMtl, streamMtl, surfaceResolver)
        };

        WavefrontWriter wavefrontWriter = new(configuration);

        wavefrontWriter.Write(_constructionNode);
    }
}
