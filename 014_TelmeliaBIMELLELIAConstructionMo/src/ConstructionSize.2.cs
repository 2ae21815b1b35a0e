using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.ConstructionModel.Extensions;
using Telmelia.BIM.ELLELIA.ConstructionModel.Fields;
using Telmelia.BIM.ELLELIA.ConstructionModel.Payloads;
namespace Telmelia.BIM.ELLELIA.ConstructionModel;

/// <summary>
/// Gets a size for the field at the given index.
/// </summary>
public delegate int ConstructionSizeCallback(int index, Field field);
