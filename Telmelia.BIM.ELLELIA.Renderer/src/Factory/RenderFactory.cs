using System;
using System.Collections.Generic;
using System.Drawing;
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;

namespace Telmelia.BIM.ELLELIA.Renderer.Factory;

/// <summary>
/// A render factory for rendering a given type of render instruction with <typeparamref name="TTarget"/>.
/// The factory may throw if the class does not support the incoming model.
/// </summary>
/// <typeparam name="TTarget">The type of instruction this factory supports.</typeparam>
/// <typeparam name="TGeneral">The most general type that this factory can be called with.</typeparam>
public abstract class RenderFactory<TTarget, TGeneral> : IRenderFactory<TGeneral> where TTarget : TGeneral
{
	/// <summary>
	/// Creates render instructions for a given render data and perspective.
	/// </summary>
	/// <param name="renderData">The render data to create a render instruction for.</param>
	/// <param name="perspective">The <see cref="SectionPerspective"/> to render in.</param>
    protected abstract IEnumerable<RenderElement> CreateRenderElements(TTarget renderData, SectionPerspective perspective);

	/// <summary>
	/// Determines whether this factory supports given render data.
	/// </summary>
	/// <param name="renderData">The data to test support for.</param>
	/// <exception cref="ArgumentNullException">Thrown when <paramref name="renderData"/> is <c>null</c>.</exception>
	/// <returns><c>true</c> if the argument is valid input for this render factory, otherwise <c>false</c>.</returns>
    public bool SupportsRenderData(TGeneral renderData)
    {
        if(renderData is null) throw new ArgumentNullException(nameof(renderData));

        return renderData is TTarget;
    }

	/// <summary>
	/// Creates render instructions for a given render data and perspective.
	/// </summary>
	/// <param name="renderData">The render data to create a render instruction for.</param>
	/// <param name="perspective">The <see cref="SectionPerspective"/> to render in.</param>
	/// <exception cref="ArgumentNullException">Thrown when <paramref name="renderData"/> is <c>null</c>.</exception>
	/// <exception cref="InvalidOperationException">Thrown when the render data is not <typeparamref name="TTarget"/></exception>
	/// <returns>The created render element.</returns>
    public IEnumerable<RenderElement> CreateRenderElements(TGeneral renderData, SectionPerspective perspective)
    {
        if(renderData is null) throw new ArgumentNullException(nameof(renderData));

        if (renderData is not TTarget covariant)
        {
            throw new InvalidOperationException($"Expected {typeof(TTarget).Name} but got {renderData.GetType().Name}.");
        }

	    foreach (var renderElement in CreateRenderElements(covariant, perspective))
		{
			yield return renderElement;
		}
    }

	/// <summary>
	/// Falls back to the material's default colour when no perspective is given or no colour is
	/// stored for it.
	/// </summary>
	protected static Color ConvertToColor(MaterialData materialData, SectionPerspective? perspective)
	{
		if (materialData is null) throw new ArgumentNullException(nameof(materialData));

		// A stored colour for the perspective takes priority over the material default.
		if (!perspective.HasValue || !materialData.Colors.TryGetValue(perspective.Value, out var color))
		{
			return ColorDefaults.GetColorByMaterialOrDefault(materialData.Material);
		}

		return color.DatabaseColor.Color;
	}

	/// <summary>
	/// Returns null in the same cases where ConvertToColor falls back, so callers draw a plain
	/// colour there.
	/// </summary>
	protected static Texture? ConvertToTexture(MaterialData materialData, SectionPerspective? perspective)
	{
		if (materialData is null) throw new ArgumentNullException(nameof(materialData));

		// Texture and colour use the same lookup, so they always come from the same colour entry.
		if (!perspective.HasValue || !materialData.Colors.TryGetValue(perspective.Value, out var color))
		{
			return null;
		}

		return color.CreateTexture();
    }
}
