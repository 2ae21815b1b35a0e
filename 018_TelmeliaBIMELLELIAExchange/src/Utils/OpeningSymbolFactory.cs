using System;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.Core.Math;
using Telmelia.BIM.ELLELIA.Exchange.ConstructionXml;

namespace Telmelia.BIM.ELLELIA.Exchange.Utils;

public sealed class OpeningSymbolFactory
{
	private readonly Construction _construction;

	public OpeningSymbolFactory(Construction construction)
	{
		_construction = construction ?? throw new ArgumentNullException(nameof(construction));
	}

	/// <summary>
	/// A right angle in radians, about 1.5708.
	/// </summary>
	private const float Angle = (float) (Math.PI / 2);
}
