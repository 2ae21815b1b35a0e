/*
 * Wraps a framework translation accessor so that the active language can change at runtime without
 * observers losing their subscriptions. The constructor builds a factory over the translations
 * directory and an accessor for the default code. The interface members are implemented explicitly
 * and forward to whichever accessor is current. Attach and Detach also record observers in a local
 * list, and UpdateTranslationAccessor uses that list to move them from the old accessor to the new
 * one. ApplyLanguage matches a culture against the languages the factory reports, climbing to
 * parent cultures, and falls back to the default code.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Telmelia.Framework.Translation.Core.Impl;
using Telmelia.Framework.Translation.Core.Interfaces;

namespace Telmelia.BIM.Revit.Core.Localization
{
    public sealed class Translation : ITranslationAccessor
    {
        /// <summary>
        /// Compared against TwoLetterISOLanguageName in ApplyLanguage, so it is expected to be a
        /// two-letter code such as the "de" passed by TranslationSingleton.
        /// </summary>
        private readonly string _defaultIsoCode;

        private readonly ITranslationFactory _translationFactory;

        /// <summary>
        /// Replaced by UpdateTranslationAccessor, which is why this field is not readonly. Every
        /// forwarding member reads it on each call.
        /// </summary>
        private ITranslationAccessor _translationAccessor;

        /// <summary>
        /// Copy of the observers attached through this wrapper. Without it, the observers of a
        /// replaced accessor could not be moved to the new one.
        /// </summary>
        private readonly List<ITranslationObserver> _observers = new List<ITranslationObserver>();

        public Translation(string defaultIsoCode, string translationsDirectory)
        {
            if (translationsDirectory == null)
            {
                throw new ArgumentNullException(nameof(translationsDirectory));
            }

            _defaultIsoCode = defaultIsoCode ?? throw new ArgumentNullException(nameof(defaultIsoCode));
            
            _translationFactory = new TranslationFactory(translationsDirectory);
            _translationAccessor = _translationFactory.CreateTranslationsAccessor(defaultIsoCode);
        }

        /// <summary>
        /// All ITranslationAccessor members are explicit, so callers reach them only through an
        /// ITranslationAccessor reference, such as TranslationSingleton.Instance.
        /// </summary>
        ILanguage ITranslationAccessor.LanguageInformation => _translationAccessor.LanguageInformation;

        void ITranslationAccessor.Attach(ITranslationObserver observer)
        {
            if (observer == null)
            {
                throw new ArgumentNullException(nameof(observer));
            }

            _translationAccessor.Attach(observer);
            // The observer is recorded only after the inner Attach returns. An observer attached
            // twice is listed twice and is moved twice on a language switch. Remove drops one
            // occurrence per Detach.
            _observers.Add(observer);
        }

        void ITranslationAccessor.Detach(ITranslationObserver observer)
        {
            if (observer == null)
            {
                throw new ArgumentNullException(nameof(observer));
            }

            _translationAccessor.Detach(observer);
            _observers.Remove(observer);
        }

        string ITranslationAccessor.GetTranslationByIdentifiers(int productId, int translationIndex)
        {
            return _translationAccessor.GetTranslationByIdentifiers(productId, translationIndex);
        }

        void ITranslationAccessor.LoggingTranslationCalls(bool start)
        {
            _translationAccessor.LoggingTranslationCalls(start);
        }

        /// <summary>
        /// This overload checks text and parameters for null. The two-argument overload below
        /// forwards them unchecked.
        /// </summary>
        string ITranslationAccessor.Tx(string text, int productId, int translationIndex, params string[] parameters)
        {
            if (text == null)
            {
                throw new ArgumentNullException(nameof(text));
            }

            if (parameters == null)
            {
                throw new ArgumentNullException(nameof(parameters));
            }

            return _translationAccessor.Tx(text, productId, translationIndex, parameters);
        }

        string ITranslationAccessor.Tx(string text, params string[] parameters)
        {
            return _translationAccessor.Tx(text, parameters);
        }

        /// <summary>
        /// Examples with supported languages {de, en} and default "de": de-AT is not listed, its
        /// parent de is, and "de" equals the default, so the default accessor is kept. en-US
        /// resolves to en, so "en" is loaded. fr-FR climbs to fr, which is neutral and not listed,
        /// so the code falls back to "de".
        /// </summary>
        public void ApplyLanguage(CultureInfo cultureInfo)
        {
            if (cultureInfo == null)
            {
                throw new ArgumentNullException(nameof(cultureInfo));
            }
            
            // The language list is built again on every call. Each IsoCode the provider returns
            // must be a culture name that CultureInfo accepts, or the constructor throws
            // CultureNotFoundException.
            var supportedLanguages = _translationFactory
                .CreateLanguageProvider()
                .GetLanguages(_defaultIsoCode)
                .Select(language => new CultureInfo(language.IsoCode)).ToList();

            if (ValidateCultureInfo(supportedLanguages, cultureInfo, out var validatedCultureInfo) &&
                validatedCultureInfo.TwoLetterISOLanguageName != _defaultIsoCode)
            {
                // The full culture Name is passed, for example "en-GB" when that specific culture
                // is itself listed, not just its two-letter code.
                UpdateTranslationAccessor(validatedCultureInfo.Name);
            }
            else
            {
                UpdateTranslationAccessor(_defaultIsoCode);
            }
        }

        /// <summary>
        /// Does nothing when the requested code equals the current accessor's IsoCode, so observers
        /// are not moved for nothing. The only caller passes no fallback codes, so fallbackisoCodes
        /// is an empty array here.
        /// </summary>
        private void UpdateTranslationAccessor(string isoCode, params string[] fallbackisoCodes)
        {
            if (_translationAccessor.LanguageInformation.IsoCode == isoCode)
            {
                return;
            }

            var previousAccessor = _translationAccessor;
            _translationAccessor = _translationFactory.CreateTranslationsAccessor(isoCode, fallbackisoCodes);

            // Each recorded observer is detached from the old accessor and attached to the new
            // one. After the switch they receive notifications only from the new one.
            foreach (var observer in _observers)
            {
                previousAccessor.Detach(observer);
                _translationAccessor.Attach(observer);
            }
        }

        /// <summary>
        /// Climbs the culture tree until it finds a listed culture. Example: de-AT is not listed,
        /// so the search recurses on de. If de is listed, the result is de and the return value is
        /// true.
        /// </summary>
        private static bool ValidateCultureInfo(
            IReadOnlyList<CultureInfo> supportedLanguages,
            CultureInfo cultureInfo,
            out CultureInfo cultureInfoValidated)
        {
            cultureInfoValidated = null;
            
            // The invariant culture is its own Parent. Stopping here at an unlisted neutral or
            // invariant culture ends the recursion, which would otherwise never finish.
            if ((cultureInfo.IsNeutralCulture || cultureInfo.Equals(cultureInfo.Parent)) &&
                !supportedLanguages.Contains(cultureInfo))
            {
                return false;
            }
            
            if (!supportedLanguages.Contains(cultureInfo))
            {
                return ValidateCultureInfo(supportedLanguages, cultureInfo.Parent, out cultureInfoValidated);
            }
            
            cultureInfoValidated = cultureInfo;

            return true;
        }
    }
}
