/*
 * Entry in a language list: either a specific culture shown by its native name, or an automatic
 * entry with no culture.
 */
using System;
using System.Globalization;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels
{
    public sealed class LanguageComboBoxItem
    {
        /// <summary>
        /// Wraps the translated word in angle brackets and leaves CultureInfo null, which makes
        /// IsDefaultLanguage true.
        /// </summary>
        public LanguageComboBoxItem()
        {
            CultureInfo = null;
            Header = $"<{GlobalTranslation.Instance.Tx("Automatisch", 900, 651)}>";
        }

        public LanguageComboBoxItem(CultureInfo cultureInfo)
        {
            CultureInfo = cultureInfo ?? throw new ArgumentNullException(nameof(cultureInfo));
            Header = CultureInfo.NativeName;
        }

        public string Header { get; }

        public CultureInfo? CultureInfo { get; }

        public bool IsDefaultLanguage => CultureInfo is null;
    }
}
