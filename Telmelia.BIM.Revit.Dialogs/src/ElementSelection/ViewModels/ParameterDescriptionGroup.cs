/*
 * Immutable named group of parameter descriptions, as held in
 * ElementSelectionData.ParameterDescriptionGroups. Caption and list must not be null; the list
 * reference is stored as passed.
 */
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.Revit.Dialogs.ElementSelection.ViewModels
{
    public sealed class ParameterDescriptionGroup
    {
        public ParameterDescriptionGroup(string caption, IReadOnlyList<ParameterDescription> parameterDescriptions)
        {
            Caption = caption ?? throw new ArgumentNullException(nameof(caption));
            ParameterDescriptions = parameterDescriptions ?? throw new ArgumentNullException(nameof(parameterDescriptions));
        }

        public string Caption { get; }
        public IReadOnlyList<ParameterDescription> ParameterDescriptions { get; }
    }
}
