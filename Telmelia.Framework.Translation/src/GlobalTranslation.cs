/*
 * Keeps one process-wide current Translation and invokes the ChangedTranslation delegate every
 * time it is replaced, including by GetDefaultInstance.
 */
namespace Telmelia.Framework.Translation
{
    public static class GlobalTranslation
    {
        public static ChangedTranslationEventHandler ChangedTranslation;

        private static Translation _instance = new Translation();
        public static Translation Instance
        {
            get { return _instance; }
            private set
            {
                _instance = value;
                ChangedTranslation?.Invoke(new ChangedTranslationEventArgs(_instance));
            }
        }

        public static Translation GetDefaultInstance()
        {
            var translation = new Translation();
            Instance = translation;
            return translation;
        }

        /// <summary>
        /// Reuses the current instance only when given the very same array object. Inline params
        /// build a fresh array on each call, so GetInstance(a, b) creates and announces a new
        /// Translation every time.
        /// </summary>
        public static Translation GetInstance(params ILanguageSource[] languageSources)
        {
            if (Instance != null && Instance.LanguageSources == languageSources)
                return Instance;
            var translation = new Translation(languageSources);
            Instance = translation;
            return translation;
        }
    }
}
