// Stand-in for the Autodesk Revit API (not the real library): the selection of a UI document and picking. What
// the user would pick is queued by the host or test beforehand.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType
    {
        Nothing = 0,
        Element = 1,
        PointOnElement = 2,
        Edge = 3,
        Face = 4,
        LinkedElement = 5,
        Subelement = 6,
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
        private readonly Queue<IReadOnlyList<ElementId>> _picks = new Queue<IReadOnlyList<ElementId>>();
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

        /// <summary>Stand-in: queues the elements the user picks (and confirms with Finish) in the next PickObjects.</summary>
        public void EnqueuePick(params ElementId[] elementIds)
        {
            _picks.Enqueue(elementIds.ToList());
        }

        /// <summary>Stand-in: the prompts the picks showed so far.</summary>
        public IReadOnlyList<string> Prompts => _prompts.ToList();

        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt) =>
            PickObjects(objectType, selectionFilter, statusPrompt, new List<Reference>());

        /// <summary>
        /// Lets the user pick elements, starting from <paramref name="pPreSelected"/>. The user's answer is the next
        /// queued pick (the final set, preselected elements included when wanted); elements the filter refuses cannot
        /// be picked and are left out. With nothing queued the user cancels (Esc).
        /// </summary>
        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt, IList<Reference> pPreSelected)
        {
            if (objectType != ObjectType.Element)
                throw new Exceptions.InvalidOperationException($"The stand-in picks whole elements only, not {objectType}.");

            _prompts.Add(statusPrompt ?? string.Empty);
            if (_picks.Count == 0)
                throw new Exceptions.OperationCanceledException("The pick was cancelled by the user.");

            return _picks.Dequeue()
                .Select(_document.GetElement)
                .Where(element => element != null && (selectionFilter is null || selectionFilter.AllowElement(element)))
                .Select(element => new Reference(element))
                .ToList();
        }
    }
}
