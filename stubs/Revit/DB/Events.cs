// Stand-in for the Autodesk Revit API (not the real library): document change events. Raised by the stand-in's
// application after a transaction is committed.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB.Events
{
    public class DocumentChangedEventArgs : EventArgs
    {
        private readonly ICollection<ElementId> _added;
        private readonly ICollection<ElementId> _deleted;

        internal DocumentChangedEventArgs(Document document, ICollection<ElementId> added, ICollection<ElementId> deleted)
        {
            Document = document;
            _added = added;
            _deleted = deleted;
        }

        public Document Document { get; }

        public ICollection<ElementId> GetAddedElementIds() => _added;

        public ICollection<ElementId> GetDeletedElementIds() => _deleted;
    }
}
