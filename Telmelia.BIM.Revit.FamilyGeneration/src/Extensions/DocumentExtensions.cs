/*
 * Wraps FilteredElementCollector for two queries, by element class and by filter. Both reject null
 * arguments and return the collected elements at once rather than a lazy query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Telmelia.BIM.Revit.FamilyGeneration.Extensions
{
    public static class DocumentExtensions
    {
        /// <summary>All elements of the class <typeparamref name="T"/> in the document.</summary>
        public static IEnumerable<T> CollectElements<T>(this Document document) where T : Element
        {
            if (document is null)
                throw new ArgumentNullException(nameof(document));

            // ToList runs the collector here, so later enumerations reuse the list instead of
            // querying the document again.
            return new FilteredElementCollector(document).OfClass(typeof(T)).Cast<T>().ToList();
        }

        /// <summary>All elements of the document that pass <paramref name="filter"/>.</summary>
        public static IEnumerable<Element> CollectElements(this Document document, ElementFilter filter)
        {
            if (document is null)
                throw new ArgumentNullException(nameof(document));
            if (filter is null)
                throw new ArgumentNullException(nameof(filter));

            return new FilteredElementCollector(document).WherePasses(filter).ToElements();
        }
    }
}
