using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.ExternalData;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;

/// <summary>
/// Payload for elevation (façade) grid.
/// </summary>
/// <param name="SystemContainer">SystemContainer</param>
/// <param name="FillingAssignment">FillingAssignment</param>
/// <param name="ElevationInformation">ElevationInformation</param>
/// <param name="SillInformation">SillInformation</param>
/// <param name="WallInformation">WallInformation</param>
public sealed record ElevationGridPayload(
	SystemContainer SystemContainer,
	FillingAssignment FillingAssignment,
	ElevationInformation? ElevationInformation,
	SillInformation? SillInformation,
	WallInformation WallInformation) : IGridPayload;
