namespace Telmelia.Framework.Translation.Core.Interfaces
{
    /// <summary>
    /// Public delegate for translation file changed
    /// </summary>
    /// <param name="arguments">Translation change data</param>
    public delegate void ChangedTranslationEventHandler(ChangedTranslationEventArgs arguments);
}
