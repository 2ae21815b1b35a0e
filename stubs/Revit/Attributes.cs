// Stand-in for the Autodesk Revit API (not the real library): the attributes an external command carries.
using System;

namespace Autodesk.Revit.Attributes
{
    /// <summary>How Revit opens transactions for an external command; the plug-in always asks for manual mode.</summary>
    public enum TransactionMode
    {
        Manual = 1,
    }

    /// <summary>How Revit regenerates the model for an external command.</summary>
    public enum RegenerationOption
    {
        Manual = 1,
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class RegenerationAttribute : Attribute
    {
        public RegenerationAttribute(RegenerationOption option)
        {
        }
    }
}
