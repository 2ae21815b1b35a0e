using System;
using System.Collections.Generic;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;
using Telmelia.BIM.ELLELIA.Renderer.RenderElements;

namespace Telmelia.BIM.ELLELIA.Renderer.Factory;

/// <summary>
/// Provides creation of render instructions.
/// </summary>
/// <typeparam name="T">The type of <see cref="RenderData"/> to generate render instructions for.</typeparam>
public interface IRenderFactory<in T>
{
	/// <summary>
	/// Determines whether this factory supports given render data.
	/// </summary>
	/// <param name="renderData">The data to test support for.</param>
	/// <exception cref="ArgumentNullException">Thrown when <paramref name="renderData"/> is <c>null</c>.</exception>
	/// <returns><c>true</c> if the argument is valid input for this render factory, otherwise <c>false</c>.</returns>
	bool SupportsRenderData(T renderData);

	/// <summary>
	/// Creates the render instructions for the given data and perspective.
	/// </summary>
	/// <param name="renderData">The render data to create a render instruction for.</param>
	/// <param name="perspective">The <see cref="SectionPerspective"/> to render in.</param>
	IEnumerable<RenderElement> CreateRenderElements(T renderData, SectionPerspective perspective);
}
