using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Telmelia.BIM.Revit.FamilyGeneration
{
    /// <summary>Finds the family symbols behind elements.</summary>
    public sealed class FamilySymbolCollector
    {
        private readonly Document _document;

        public FamilySymbolCollector(Document document)
        {
            _document = document ?? throw new ArgumentNullException(nameof(document));
        }

        /// <summary>
        /// The symbols of the given elements, each once: an instance gives its symbol, a symbol itself. Ids of other
        /// or missing elements give nothing.
        /// </summary>
        public IEnumerable<FamilySymbol> GetDistinct(IEnumerable<long> elementIds)
        {
            if (elementIds is null)
                throw new ArgumentNullException(nameof(elementIds));

            var result = new List<FamilySymbol>();
            foreach (var elementId in elementIds)
            {
                FamilySymbol symbol;
                switch (_document.GetElement(new ElementId(elementId)))
                {
                    case FamilyInstance familyInstance:
                        symbol = familyInstance.Symbol;
                        break;
                    case FamilySymbol familySymbol:
                        symbol = familySymbol;
                        break;
                    default:
                        continue;
                }

                if (result.All(known => known.Id != symbol.Id))
                    result.Add(symbol);
            }

            return result;
        }
    }
}
