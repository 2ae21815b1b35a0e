// Stand-in for SharpShell's PreviewHandlerAttribute (not the real SharpShell library): registration options of
// a preview handler. Kept as data only; no process isolation exists here.
using System;

namespace SharpShell.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PreviewHandlerAttribute : Attribute
    {
        /// <summary>Whether the handler asks to run outside the shell's low-integrity surrogate process.</summary>
        public bool DisableLowILProcessIsolation { get; set; }
    }
}
