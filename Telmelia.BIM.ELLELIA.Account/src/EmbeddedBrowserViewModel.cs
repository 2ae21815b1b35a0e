/*
 * Data context for the embedded sign-in window; its title is translated again on every read.
 */
using Telmelia.BIM.Shared.MVVM;
using Telmelia.Framework.Translation;


namespace Telmelia.BIM.ELLELIA.Account
{
    public sealed class EmbeddedBrowserViewModel : NotifyingObject
    {
        public string WindowTitle => GlobalTranslation.Instance.Tx("Login", 900, 918);
    }
}
