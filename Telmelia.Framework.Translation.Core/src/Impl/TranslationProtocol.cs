/*
 * Logs every translation lookup, whether it succeeded or failed, by appending its product id and
 * translation index to Translation.log in the given directory.
 */
using Telmelia.Framework.Translation.Core.Interfaces;
using System.IO;

namespace Telmelia.Framework.Translation.Core.Impl
{
    internal class TranslationProtocol : ITranslationObserver
    {
        private readonly string _languagePath;

        /// <summary>
        /// The lock is static, so appends from all instances in the process run one at a time.
        /// </summary>
        private static readonly object _protocolLock = new object();

        private const string _LogFileName = "Translation.log";

        public TranslationProtocol(string languagePath)
        {
            _languagePath = languagePath;
        }

        public void Add(int productId, int translationIndex)
        {
            lock (_protocolLock)
            {
                // Example: product 12 with index 345 writes the line "12,345"; the file is created
                // if it is absent and is closed after each line.
                var logString = $"{productId},{translationIndex}";
                using (var file = File.AppendText(Path.Combine(_languagePath, _LogFileName)))
                {
                    file.WriteLine(logString);
                }
            }
        }

        public void TranslationSucessful(string inputText, int productId, int tranlationId)
        {
            Add(productId, tranlationId);
        }

        public void TranslationFailed(string inputText, int productId, int tranlationId)
        {
            Add(productId, tranlationId);
        }
    }
}
