using System;

namespace Telmelia.Framework.Translation
{
    /// <summary>
    /// A translation looked up by name instead of by "first.second" identifiers; the name is the
    /// key the language sources are asked for.
    /// </summary>
    public sealed class TranslationKey
    {
        public TranslationKey(string key)
        {
            Key = key ?? throw new ArgumentNullException(nameof(key));
        }

        public string Key { get; }

        public override string ToString() => Key;
    }
}
