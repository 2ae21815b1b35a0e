/*
 * Resolves numbered translations for an ordered list of target languages and reports each lookup
 * to attached observers. Tx asks GetTranslationByIdentifiers, which tries the target languages in
 * order against the shared TranslationData. The text it finds, or the caller's text if nothing is
 * found, goes to TxFormatter together with the parameters. Before formatting, Notify tells every
 * attached observer whether the lookup counted as a success. The observer list is guarded by one
 * lock, which Attach, Detach and Notify share.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Telmelia.Framework.Translation.Core.Interfaces;

namespace Telmelia.Framework.Translation.Core.Impl
{
    [DebuggerDisplay("{DebuggerDisplay(),nq}")]
    internal class TranslationAccessor : ITranslationAccessor
    {
        private readonly List<ITranslationObserver> _observers = new List<ITranslationObserver>();

        private readonly object _observerLock = new object();

        /// <summary>
        /// Created on the first start of logging and reused afterwards, so stopping and restarting
        /// logging attach the same instance again.
        /// </summary>
        private ITranslationObserver _loggingObserver;

        private readonly TranslationData _translationData;

        private readonly string _translationLogDirectory;

        public ILanguage SourceCodeLanguage { get; }

        public ILanguage[] TargetLanguages { get; }

        /// <summary>
        /// Returns the first target language, which TranslationsProvider sets to the requested
        /// language.
        /// </summary>
        [Obsolete]
        public ILanguage LanguageInformation => TargetLanguages[0];

        public TranslationAccessor(ILanguage sourceCodeLanguage, TranslationData translationData, string translationLogDirectory, params ILanguage[] targetLanguages)
        {
            _translationData = translationData;
            _translationLogDirectory = translationLogDirectory;
            SourceCodeLanguage = sourceCodeLanguage;
            TargetLanguages = targetLanguages;
        }

        public string Tx(string text, int productId, int translationIndex, params string[] parameters)
        {
            var translationIdentifierFound = GetTranslationByIdentifiers(productId, translationIndex);

            bool translationSuccessFull;
            string textToFormat;
            // With no stored translation, the caller's text is used, and it still counts as a
            // success when the source-code language is among the targets. For example, targets
            // [fr, de] with source language de return the German text unchanged and report
            // success.
            if (translationIdentifierFound == null)
            {
                translationSuccessFull = TargetLanguages.Contains(SourceCodeLanguage);
                textToFormat = text;
            }
            else
            {
                translationSuccessFull = true;
                textToFormat = translationIdentifierFound;
            }

            // Observers are told before formatting and receive the unformatted input text.
            Notify(text, productId, translationIndex, translationSuccessFull);

            return TxFormatter.Format(textToFormat, null, parameters);
        }

        public string Tx(string text, params string[] parameters)
        {
            return TxFormatter.Format(text, null, parameters);
        }

        public string GetTranslationByIdentifiers(int productId, int translationIndex)
        {
            // The first language with a non-null entry wins, so later languages act only as
            // fallbacks; a language with no data gives null from GetTranslation and is skipped.
            foreach (var language in TargetLanguages)
            {
                var languageTranslation = _translationData.GetTranslation(language);

                var translationIdentifierFound = languageTranslation?.GetTranslationByIdentifiers(productId, translationIndex);
                if (translationIdentifierFound != null)
                {
                    return translationIdentifierFound;
                }
            }

            return null;
        }

        private void Notify(string inputText, int productId, int translationId, bool translationSuccessful)
        {
            if (_observers.Count == 0) return;

            // The lock is held while observers run, so an observer must not call Attach or Detach
            // from its callback, because changing the list inside the foreach throws.
            lock (_observerLock)
            {
                foreach (var observer in _observers)
                {
                    if (translationSuccessful)
                    {
                        observer.TranslationSucessful(inputText, productId, translationId);
                    }
                    else
                    {
                        observer.TranslationFailed(inputText, productId, translationId);
                    }
                }
            }
        }

        public void Attach(ITranslationObserver observer)
        {
            lock (_observerLock)
            {
                _observers.Add(observer);
            }
        }

        public void Detach(ITranslationObserver observer)
        {
            lock (_observerLock)
            {
                _observers.Remove(observer);
            }
        }

        public void LoggingTranslationCalls(bool start)
        {
            if (start)
            {
                // Each start call attaches the observer once more and each stop call removes one
                // attachment, because the list allows duplicates.
                if (_loggingObserver == null)
                {
                    _loggingObserver = new TranslationProtocol(_translationLogDirectory);
                }

                Attach(_loggingObserver);
            }
            else
            {
                if (_loggingObserver != null)
                {
                    Detach(_loggingObserver);
                }
            }

        }

        private string DebuggerDisplay() => $"SourceCodeLanguage = {SourceCodeLanguage.IsoCode}, TargetLanguages = [{string.Join(", ", TargetLanguages.Select(x => x.IsoCode))}], ObserverCount = {_observers.Count}";
    }
}
