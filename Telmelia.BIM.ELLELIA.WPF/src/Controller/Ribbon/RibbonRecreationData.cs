using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationSymbols;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller.Ribbon;

/// <summary>
/// The section perspective and symbol view the ribbon content is rebuilt for.
/// </summary>
public sealed record RibbonRecreationData(SectionPerspective SectionPerspective, SymbolView SymbolView);
