/*
 * WPF validation rule that accepts a value only when it is a string naming a folder that contains
 * LogiDll.dll. Any other value, including a non-string, fails with a translated message.
 */
using System.Globalization;
using System.IO;
using System.Windows.Controls;
using Telmelia.BIM.Revit.Core.Localization;

namespace Telmelia.BIM.Revit.Dialogs.Settings.Validation
{
    public sealed class ApiPathValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value is string path && File.Exists(Path.Combine(path, "LogiDll.dll")))
            {
                return new ValidationResult(true, null);
            }

            const string defaultMessage = "Der API-Pfad ist nicht gültig.";

            // Falls back to an empty message when no translation instance exists.
            var errorMessage = TranslationSingleton.Instance?.Tx(defaultMessage) ?? string.Empty;
            return new ValidationResult(false, errorMessage);
        }
    }
}
