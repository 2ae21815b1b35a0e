// Stand-in for the Autodesk Revit API (not the real library): the selection of a UI document and picking, which the
// user ends with Esc.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType
    {
        Element = 1,
    }

    /// <summary>Decides which elements may be picked.</summary>
    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);

        bool AllowReference(Reference reference, XYZ position);
    }

    public class Selection
    {
        private readonly Document _document;
        private readonly List<ElementId> _selected = new List<ElementId>();
        private readonly List<string> _prompts = new List<string>();

        internal Selection(Document document)
        {
            _document = document;
        }

        public ICollection<ElementId> GetElementIds() => _selected.Where(id => _document.GetElement(id) != null).ToList();

        public void SetElementIds(ICollection<ElementId> elementIds)
        {
            if (elementIds is null)
                throw new ArgumentNullException(nameof(elementIds));

            _selected.Clear();
            _selected.AddRange(elementIds.Distinct());
        }

        /// <summary>Stand-in: the prompts the picks showed so far.</summary>
        public IReadOnlyList<string> Prompts => _prompts.ToList();

        /// <summary>Lets the user pick elements, starting from <paramref name="pPreSelected"/>; the user cancels (Esc).</summary>
        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt, IList<Reference> pPreSelected)
        {
            if (objectType != ObjectType.Element)
                throw new Exceptions.InvalidOperationException($"The stand-in picks whole elements only, not {objectType}.");

            _prompts.Add(statusPrompt ?? string.Empty);
            throw new Exceptions.OperationCanceledException("The pick was cancelled by the user.");
        }
    }
}
