// Stand-in for the Autodesk Revit API (not the real library): element filters and the collector that runs them over
// a document's elements (or over the elements a view shows).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public abstract class ElementFilter
    {
        protected ElementFilter(bool inverted)
        {
            Inverted = inverted;
        }

        /// <summary>
        /// Inverted is private here, while Revit's ElementFilter exposes it publicly.
        /// </summary>
        private bool Inverted { get; }

        /// <summary>
        /// PassesFilter is public in Revit but internal in this stub.
        /// </summary>
        internal bool PassesFilter(Element element)
        {
            if (element is null)
                throw new ArgumentNullException(nameof(element));

            return Matches(element) != Inverted;
        }

        protected abstract bool Matches(Element element);
    }

    public class ElementMulticategoryFilter : ElementFilter
    {
        private readonly HashSet<ElementId> _categoryIds;

        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories) : base(false)
        {
            _categoryIds = new HashSet<ElementId>((categories ?? throw new ArgumentNullException(nameof(categories))).Select(category => new ElementId(category)));
        }

        protected override bool Matches(Element element) => element.Category != null && _categoryIds.Contains(element.Category.Id);
    }

    /// <summary>
    /// Revit's ElementClassFilter is public. Here it is internal, so callers reach it only through
    /// OfClass.
    /// </summary>
    internal class ElementClassFilter : ElementFilter
    {
        private readonly Type _type;

        public ElementClassFilter(Type type) : this(type, false)
        {
        }

        public ElementClassFilter(Type type, bool inverted) : base(inverted)
        {
            _type = type ?? throw new ArgumentNullException(nameof(type));
        }

        protected override bool Matches(Element element) => _type.IsInstanceOfType(element);
    }

    /// <summary>Passes element types (or, inverted, everything that is no type).</summary>
    public class ElementIsElementTypeFilter : ElementFilter
    {
        public ElementIsElementTypeFilter(bool inverted) : base(inverted)
        {
        }

        protected override bool Matches(Element element) => element is ElementType;
    }

    public class LogicalAndFilter : ElementFilter
    {
        private readonly IList<ElementFilter> _filters;

        /// <summary>
        /// Revit's LogicalAndFilter also takes a list of filters. This stub accepts only two.
        /// </summary>
        public LogicalAndFilter(ElementFilter filter1, ElementFilter filter2) : base(false)
        {
            _filters = new[] { filter1, filter2 };
        }

        protected override bool Matches(Element element) => _filters.All(filter => filter.PassesFilter(element));
    }

    /// <summary>Collects the elements of a document, or of what one view shows, that pass the filters applied.</summary>
    public class FilteredElementCollector : IEnumerable<Element>
    {
        private readonly Document _document;
        private readonly View _view;
        private readonly List<ElementFilter> _filters = new List<ElementFilter>();

        public FilteredElementCollector(Document document)
        {
            _document = document ?? throw new ArgumentNullException(nameof(document));
        }

        public FilteredElementCollector(Document document, ElementId viewId) : this(document)
        {
            _view = document.GetElement(viewId) as View ?? throw new Exceptions.ArgumentException($"{viewId} is no view.");
        }

        public FilteredElementCollector(Document document, ICollection<ElementId> elementIds) : this(document)
        {
            var ids = new HashSet<ElementId>(elementIds ?? throw new ArgumentNullException(nameof(elementIds)));
            _filters.Add(new IdFilter(ids));
        }

        public FilteredElementCollector OfClass(Type type) => WherePasses(new ElementClassFilter(type));

        public FilteredElementCollector WherePasses(ElementFilter filter)
        {
            _filters.Add(filter ?? throw new ArgumentNullException(nameof(filter)));
            return this;
        }

        public IList<Element> ToElements() => Collect().ToList();

        public ICollection<ElementId> ToElementIds() => Collect().Select(element => element.Id).ToList();

        public int GetElementCount() => Collect().Count();

        public IEnumerator<Element> GetEnumerator() => Collect().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Revit throws when a collector with no filter applied is enumerated or counted. This stub
        /// instead returns every element of the document or view.
        /// </summary>
        private IEnumerable<Element> Collect() =>
            _document.Elements
                .Where(element => _view is null || _view.Shows(element))
                .Where(element => _filters.All(filter => filter.PassesFilter(element)))
                .ToList();

        private sealed class IdFilter : ElementFilter
        {
            private readonly HashSet<ElementId> _ids;

            public IdFilter(HashSet<ElementId> ids) : base(false)
            {
                _ids = ids;
            }

            protected override bool Matches(Element element) => _ids.Contains(element.Id);
        }
    }
}
