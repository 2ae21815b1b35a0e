/*
 * Holds a display text produced by a factory and can refresh all live instances at once. Each
 * constructor registers an update step in a shared static delegate, and UpdateAll runs every step,
 * calling each factory again. Nulled and Empty are shared instances whose factories return null
 * and empty text.
 */
using System;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Shared.Translations
{
    public sealed class TranslatedText : NotifyingObject
    {
        private string _text;

        private readonly Func<string> _textFactory;

        private static Action _updateNotification;

        public TranslatedText(Func<string> textFactory)
        {
            if (textFactory == null) throw new ArgumentNullException(nameof(textFactory));

            _textFactory = textFactory;

            // The static delegate only holds a weak reference to each instance, and a handler
            // removes itself once its instance has been collected.
            var weakSelf = new WeakReference<TranslatedText>(this);
            Action update = null;
            update = () =>
            {
                if (weakSelf.TryGetTarget(out var self))
                    self.Text = self._textFactory.Invoke();
                else
                    _updateNotification -= update;
            };
            _updateNotification += update;

            // The update is registered before this first read, so the factory runs here once and
            // again on every UpdateAll.
            Text = textFactory.Invoke();
        }

        public string Text
        {
            get => _text;
            private set
            {
                // String equality is ordinal, so a refresh that yields the same text raises no
                // PropertyChanged.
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

        public static TranslatedText Nulled { get; } = FromString(null);

        public static TranslatedText Empty { get; } = FromString(string.Empty);
    }
}
