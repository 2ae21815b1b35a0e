using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;

namespace Telmelia.BIM.Revit.FamilyGeneration
{
    /// <summary>
    /// Tells which elements of the class <typeparamref name="T"/> came into a document, or changed their type, since
    /// <see cref="SetReference"/> was called.
    /// </summary>
    public class DocumentChangeScope<T> where T : Element
    {
        private Dictionary<long, long> _reference;

        public DocumentChangeScope(Document document)
        {
            Document = document ?? throw new ArgumentNullException(nameof(document));
        }

        public Document Document { get; }

        /// <summary>Remembers the elements there are now (and their types).</summary>
        public void SetReference()
        {
            _reference = Document.CollectElements<T>().ToDictionary(element => element.Id.Value, element => element.GetTypeId().Value);
        }

        /// <summary>The elements that are new since the reference.</summary>
        public IReadOnlyList<T> GetAdded()
        {
            var reference = GetReference();
            return Document.CollectElements<T>().Where(element => !reference.ContainsKey(element.Id.Value)).ToList();
        }

        /// <summary>The elements that existed at the reference and have another type now.</summary>
        public IReadOnlyList<T> GetChanged()
        {
            var reference = GetReference();
            return Document.CollectElements<T>()
                .Where(element => reference.TryGetValue(element.Id.Value, out var typeId) && typeId != element.GetTypeId().Value)
                .ToList();
        }

        private Dictionary<long, long> GetReference() =>
            _reference ?? throw new InvalidOperationException($"{nameof(SetReference)} must be called first.");
    }
}
