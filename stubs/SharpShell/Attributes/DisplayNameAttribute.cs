// Stand-in for SharpShell's DisplayNameAttribute (not the real SharpShell library): the name a shell server
// shows in the shell's lists.
using System;

namespace SharpShell.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisplayNameAttribute : Attribute
    {
        public DisplayNameAttribute(string displayName)
        {
        }
    }
}
