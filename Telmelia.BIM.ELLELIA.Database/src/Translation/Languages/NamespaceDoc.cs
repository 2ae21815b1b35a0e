namespace Telmelia.BIM.ELLELIA.Database.Translation.Languages
{
    /// <summary>
    /// Holds the namespace that files of other parts import (with nothing of it called yet), so
    /// their using directives resolve against this assembly.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
