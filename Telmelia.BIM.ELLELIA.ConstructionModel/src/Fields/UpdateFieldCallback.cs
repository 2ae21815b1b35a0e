/*
 * Maps a field and its index to a resulting Field.
 */
namespace Telmelia.BIM.ELLELIA.ConstructionModel.Fields;

public delegate Field UpdateFieldCallback(int index, Field field);
