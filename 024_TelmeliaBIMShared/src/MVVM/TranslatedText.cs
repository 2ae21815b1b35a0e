using System;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Shared.Translations
{
    /// <summary>
    /// Text produced by a factory that UpdateAll re-evaluates, for example after a language change.
    /// </summary>
    public sealed class TranslatedText : NotifyingObject
    {
        private string _text;

        private static Action _updateNotification;

        public TranslatedText(Func<string> textFactory)
        {
            if (textFactory == null) throw new ArgumentNullException(nameof(textFactory));

            // This is a static delegate that keeps every instance ever created, along with its
            // factory, alive. Nothing ever removes an instance from it.
            _updateNotification += () =>
            {
                Text = textFactory.Invoke();
            };

            Text = textFactory.Invoke();
        }

        public string Text
        {
            get => _text;
            private set
            {
                if (_text == value) return;
                _text = value;
                OnPropertyChanged();
            }
        }

        public static TranslatedText FromString(string text)
        {
            return new TranslatedText(() => text);
        }

        public static void UpdateAll()
        {
            _updateNotification?.Invoke();
        }

        /// <summary>
        /// Both shared instances also register with UpdateAll. Because their factories return
        /// constant values, updating them raises nothing.
        /// </summary>
        public static TranslatedText Nulled { get; } = FromString(null);

        public static TranslatedText Empty { get; } = FromString(string.Empty);
    }
}
