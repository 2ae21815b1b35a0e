using System;
using System.Linq;
using Autodesk.Revit.DB;

namespace Telmelia.BIM.Revit.FamilyGeneration
{
    /// <summary>
    /// The drafting views that belong to generated elevations. A generated family type keeps the unique id of its
    /// elevation's drafting view (its drafting view identifier).
    /// </summary>
    public sealed class DraftingViewController
    {
        private readonly Document _document;

        public DraftingViewController(Document document)
        {
            _document = document ?? throw new ArgumentNullException(nameof(document));
        }

        /// <summary>The drafting view with the unique id <paramref name="draftingViewIdentifier"/>, if the document has it.</summary>
        public bool TryGetDraftingView(string draftingViewIdentifier, out ViewDrafting draftingView)
        {
            draftingView = string.IsNullOrEmpty(draftingViewIdentifier)
                ? null
                : new FilteredElementCollector(_document).OfClass(typeof(ViewDrafting)).Cast<ViewDrafting>()
                    .FirstOrDefault(view => !view.IsTemplate && view.UniqueId == draftingViewIdentifier);

            return draftingView != null;
        }

        /// <summary>Creates a drafting view named <paramref name="name"/> (or "name (2)"...); needs an open transaction.</summary>
        public ViewDrafting CreateDraftingView(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException(nameof(name));

            var viewFamilyType = new FilteredElementCollector(_document).OfClass(typeof(ViewFamilyType)).Cast<ViewFamilyType>()
                                     .FirstOrDefault(type => type.ViewFamily == ViewFamily.Drafting) ??
                                 throw new InvalidOperationException("The document has no drafting view type.");

            var view = ViewDrafting.Create(_document, viewFamilyType.Id);
            var names = new FilteredElementCollector(_document).OfClass(typeof(ViewDrafting)).Select(each => each.Name).ToList();
            var uniqueName = name;
            for (var number = 2; names.Contains(uniqueName); number++)
                uniqueName = $"{name} ({number})";

            view.Name = uniqueName;
            return view;
        }
    }
}
