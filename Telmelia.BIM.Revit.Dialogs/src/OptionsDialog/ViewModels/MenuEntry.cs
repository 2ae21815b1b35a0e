/*
 * Holds the immutable description of one dialog choice: its label, a caller-defined tag, and the
 * result, default, cancel and enabled flags that MenuButton exposes.
 */
using System;

namespace Telmelia.BIM.Revit.Dialogs.OptionsDialog.ViewModels
{
    public sealed class MenuEntry<T>
    {
        /// <summary>
        /// Only text is required, and tag may be null. With the optional flags omitted, the entry
        /// is an enabled button that is neither default nor cancel.
        /// </summary>
        public MenuEntry(string text, T tag, bool dialogResult, bool isDefault = false, bool isCancel = false, bool isEnabled = true)
        {
            Text = text ?? throw new ArgumentNullException(nameof(text));
            Tag = tag;
            DialogResult = dialogResult;
            IsDefault = isDefault;
            IsCancel = isCancel;
            IsEnabled = isEnabled;
        }

        public string Text { get; }

        public T Tag { get; }

        public bool DialogResult { get; }

        public bool IsDefault { get; }

        public bool IsCancel { get; }

        public bool IsEnabled { get; }
    }
}
