using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller.Ribbon;

/// <summary>
/// The section perspective may be null; controllers that need it must handle that case.
/// </summary>
public sealed record RibbonRecreationData(SectionPerspective? SectionPerspective, SymbolView SymbolView);
