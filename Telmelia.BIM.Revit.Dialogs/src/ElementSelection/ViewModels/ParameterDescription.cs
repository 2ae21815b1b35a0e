/*
 * Immutable caption and text pair listed inside a parameter group; a null for either value throws
 * ArgumentNullException.
 */
using System;

namespace Telmelia.BIM.Revit.Dialogs.ElementSelection.ViewModels
{
    public sealed class ParameterDescription
    {
        public ParameterDescription(string caption, string text)
        {
            Caption = caption ?? throw new ArgumentNullException(nameof(caption));
            Text = text ?? throw new ArgumentNullException(nameof(text));
        }

        public string Caption { get; }
        public string Text { get; }
    }
}
