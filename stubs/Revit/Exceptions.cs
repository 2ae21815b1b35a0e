// Stand-in for the Autodesk Revit API (not the real library): the exceptions the API raises and the plug-in catches.
namespace Autodesk.Revit.Exceptions
{
    /// <summary>Base of the exceptions the stand-in API throws.</summary>
    public class ApplicationException : System.ApplicationException
    {
        internal ApplicationException(string message) : base(message)
        {
        }
    }

    /// <summary>The user cancelled an interactive operation (a pick or a placement prompt ended with Esc).</summary>
    public class OperationCanceledException : ApplicationException
    {
        internal OperationCanceledException(string message) : base(message)
        {
        }
    }

    /// <summary>The operation is not possible in the current state of the document or view.</summary>
    public class InvalidOperationException : ApplicationException
    {
        internal InvalidOperationException(string message) : base(message)
        {
        }
    }

    /// <summary>A document was changed while no transaction was open on it.</summary>
    public class ModificationOutsideTransactionException : InvalidOperationException
    {
        internal ModificationOutsideTransactionException(string message) : base(message)
        {
        }
    }

    /// <summary>An element was used after it was deleted.</summary>
    public class InvalidObjectException : InvalidOperationException
    {
        internal InvalidObjectException(string message) : base(message)
        {
        }
    }

    /// <summary>An argument the API cannot accept (a duplicate name, a type that does not fit).</summary>
    public class ArgumentException : ApplicationException
    {
        internal ArgumentException(string message) : base(message)
        {
        }
    }
}
