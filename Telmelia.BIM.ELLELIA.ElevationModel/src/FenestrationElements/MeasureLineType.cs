/*
 * Two kinds of measure line: axis measures and profile measures.
 */
namespace Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;

public enum MeasureLineType
{
	AxisMeasure,
	ProfileMeasure
}
