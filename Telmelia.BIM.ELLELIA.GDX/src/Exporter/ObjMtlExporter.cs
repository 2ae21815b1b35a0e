/*
 * Exports a node tree to a Wavefront OBJ geometry stream plus a companion MTL material stream.
 * ExportToFile creates or truncates both files. It passes them to ExportToStream, together with
 * their names without extension as identifiers. ExportToStream builds a tesselation strategy that
 * meshes the tree at the one requested simplification level. It also builds a surface resolver
 * that colours glass with one color and the other listed materials with another. It hands both to
 * a WavefrontWriter, which writes the tree in a single call.
 */
using Telmelia.BIM.Gdx.Construction;
using Telmelia.BIM.Gdx.Construction.Materials;
using Telmelia.BIM.Gdx.Exchange.WaveFront.Writer;
using Telmelia.BIM.Gdx.Graph.Core;
using Telmelia.BIM.Gdx.Provider.Materials;
using Telmelia.BIM.Gdx.Provider.Strategies.Tesselation;
using Telmelia.BIM.Gdx.Provider.Tesselation;
using Telmelia.BIM.Gdx.Provider.Tesselation.Wireframes;
using Telmelia.BIM.Shared.LogiKal;
using System;
using System.Drawing;
using System.IO;

namespace Telmelia.BIM.ELLELIA.GDX.Exporter
{
	public static class ObjMtlExporter
	{
		public static void ExportToFile(
			string filenameObj,
			string filenameMtl,
			Node rootNode,
			LogiKalSimplificationLevel simplificationLevel,
			Color defaultProfileColor,
			Color defaultGlassColor)
		{
			if (rootNode is null)
			{
				throw new ArgumentNullException(nameof(rootNode));
			}
			if (string.IsNullOrEmpty(filenameObj))
			{
				throw new ArgumentException($"{nameof(filenameObj)} cannot be null or empty.");
			}
			if (string.IsNullOrEmpty(filenameMtl))
			{
				throw new ArgumentException($"{nameof(filenameMtl)} cannot be null or empty.");
			}
			// FileMode.Create overwrites an existing file. The MTL stream is nested so that both
			// streams are open during the write and are closed in reverse order afterward, even
			// when the export throws.
			using (FileStream fsObj = File.Open(
							filenameObj,
							FileMode.Create,
							FileAccess.ReadWrite))
			{
				using (FileStream fsMtl = File.Open(
					filenameMtl,
					FileMode.Create,
					FileAccess.ReadWrite))
				{
					// Only the base names are passed as identifiers, so for "out/model.obj" the
					// identifier is "model".
					ExportToStream(
						fsObj,
						fsMtl,
						Path.GetFileNameWithoutExtension(filenameObj),
						Path.GetFileNameWithoutExtension(filenameMtl),
						rootNode,
						simplificationLevel,
						defaultProfileColor,
						defaultGlassColor);
				}
			}
		}

		public static void ExportToStream(
			Stream streamObj,
			Stream streamMtl,
			string identifierObj,
			string identifierMtl,
			Node rootNode,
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
			if (rootNode is null)
			{
				throw new ArgumentNullException(nameof(rootNode));
			}
			if (string.IsNullOrEmpty(identifierObj))
			{
				throw new ArgumentException($"{nameof(identifierObj)} cannot be null or empty.");
			}

			// Both tesselator parts go into one compound, and glass panes are given the
			// no-wireframe strategy.
			CompoundTesselator compoundTesselator = new CompoundTesselator
			{
				new ProfileTesselatorPart(),
				new GlassPaneTesselatorPart
				{
					GetWireframeStrategy = _ => NoWireframe.Singleton
				}
			};

			// The selector ignores its argument and yields only the requested level. Every level
			// maps to the same compound tesselator, so whichever level is chosen selects the same
			// tesselation parts.
			TesselationStrategy tesselationStrategy = new TesselationStrategy(_ => new[] { simplificationLevel })
			{
				{ LogiKalSimplificationLevel.Original, compoundTesselator },
				{ LogiKalSimplificationLevel.One, compoundTesselator },
				{ LogiKalSimplificationLevel.Two, compoundTesselator },
				{ LogiKalSimplificationLevel.Three, compoundTesselator },
				{ LogiKalSimplificationLevel.Four, compoundTesselator },
				{ LogiKalSimplificationLevel.Five, compoundTesselator }
			};

            SurfaceColor profileSurfaceColor = new SurfaceColor(defaultProfileColor, "DefaultProfileColor");
            SurfaceColor glassSurfaceColor = new SurfaceColor(defaultGlassColor, "DefaultGlassColor");
            // Glass gets the glass color and every other listed material gets the profile color.
            // Each SurfaceColor also carries the name given with its color.
            SurfaceResolver surfaceResolver = new SurfaceResolver
			{
				DefaultColors =
				{
					{ Material.Aluminium, profileSurfaceColor },
					{ Material.Steel, profileSurfaceColor },
					{ Material.Other, profileSurfaceColor },
                    { Material.Wood, profileSurfaceColor },
                    { Material.Glass, glassSurfaceColor },
                    { Material.Plastic, profileSurfaceColor },
                    { Material.Unknown, profileSurfaceColor },
                    { Material.Placeholder, profileSurfaceColor }
                }
            };

			WavefrontWriter writer = new WavefrontWriter(
				new WavefrontConfiguration
				{
					ObjectFormatTarget = new ObjectFormatSpecification(
						identifierObj,
						streamObj,
						tesselationStrategy),
					MaterialFormatTarget = new MaterialFormatSpecification(
						identifierMtl,
						streamMtl,
						surfaceResolver)
				});

            writer.Write(rootNode);
		}
	}
}
