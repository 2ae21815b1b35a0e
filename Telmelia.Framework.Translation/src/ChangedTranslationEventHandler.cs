/*
 * Callback signature GlobalTranslation uses to announce each newly assigned Translation.
 */
namespace Telmelia.Framework.Translation
{
    public delegate void ChangedTranslationEventHandler(ChangedTranslationEventArgs arguments);
}
