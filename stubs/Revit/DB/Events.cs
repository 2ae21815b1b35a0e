// Stand-in for the Autodesk Revit API (not the real library): the namespace of document events. The plug-in imports
// it (CalloutCommand) but handles no event, so it holds only the type that names it.
using System;

namespace Autodesk.Revit.DB.Events
{
    public class DocumentChangedEventArgs : EventArgs
    {
        private DocumentChangedEventArgs()
        {
        }
    }
}
