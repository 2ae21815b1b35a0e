using System.Collections.Generic;

namespace Telmelia.BIM.ELLELIA.Exchange.Utils;

/// <summary>
/// Creates opening symbols for section perspectives.
/// </summary>
public interface IOpeningSymbolFactory
{
    /// <summary>
    /// Creates opening symbols for the selected perspective.
    /// </summary>
    /// <param name="perspective">The section perspective.</param>
    /// <returns>The opening symbols.</returns>
    IReadOnlyList<OpeningSymbol> CreateOpeningSymbols(Telmelia.BIM.ELLELIA.Database.Model.SectionPerspective perspective);
}
