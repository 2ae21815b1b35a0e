/*
 * Describes list columns as plain data. Each sealed subclass holds the binding path strings and
 * options for one kind of cell. The shared base holds the header, width, tooltip, a default-sort
 * flag and a sort callback. When a header is clicked, the view calls RaiseOnColumnSort, which runs
 * whatever callback the owner attached. BuildBinding joins path segments with dots, so
 * BuildBinding("A", "B") gives "A.B".
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace Telmelia.BIM.Revit.Dialogs.ElementSelection.Templates
{
    public abstract class ColumnTemplate
    {
        public string Header { get; set; }
        /// <summary>
        /// Nullable, so a column may carry no width value at all.
        /// </summary>
        public double? Width { get; set; }
        public object ToolTip { get; set; }

        /// <summary>
        /// ApplyFrom in the view model sorts ascending by only the first column carrying this flag,
        /// right after items are loaded.
        /// </summary>
        public bool DefaultColumn { get; set; }

        /// <summary>
        /// This is a public field, so owners assign or combine delegates directly; while it is
        /// null, RaiseOnColumnSort does nothing.
        /// </summary>
        public Action<ListSortDirection> OnColumnSortAction;
        public void RaiseOnColumnSort(ListSortDirection listSortDirection)
        {
            OnColumnSortAction?.Invoke(listSortDirection);
        }

        /// <summary>
        /// Only the array itself is checked; null elements inside it are joined as empty segments
        /// by string.Join.
        /// </summary>
        public static string BuildBinding(params string[] parameters)
        {
            if (parameters == null) { throw new ArgumentNullException(nameof(parameters)); }

            return string.Join(".", parameters);
        }
    }

    public sealed class ComboBoxColumnTemplate : ColumnTemplate
    {
        /// <summary>
        /// Source and selected bindings are required; the display member path may stay null.
        /// </summary>
        public ComboBoxColumnTemplate(string sourceBinding, string selectedBinding, string displayMemberPathBinding = null)
        {
            if (sourceBinding == null) { throw new ArgumentNullException(nameof(sourceBinding)); }
            if (selectedBinding == null) { throw new ArgumentNullException(nameof(selectedBinding)); }
            
            SourceBinding = sourceBinding;
            SelectedBinding = selectedBinding;
            DisplayMemberPathBinding = displayMemberPathBinding;
        }

        public string SourceBinding { get; }
        public string SelectedBinding { get; }
        public string DisplayMemberPathBinding { get; }
    }

    public sealed class ImageColumnTemplate : ColumnTemplate
    {
        /// <summary>
        /// Both the image source and its description are required, and null throws.
        /// </summary>
        public ImageColumnTemplate(string imageSource, string imageDescription)
        {
            if (imageSource == null) { throw new ArgumentNullException(nameof(imageSource)); }
            if (imageDescription == null) { throw new ArgumentNullException(nameof(imageDescription)); }

            ImageSource = imageSource;
            ImageDescription = imageDescription;
        }

        public string ImageSource { get; }
        public string ImageDescription { get; }
    }

    public sealed class TextBoxColumnTemplate : ColumnTemplate
    {
        /// <summary>
        /// The alignment is stored as given next to the required text binding.
        /// </summary>
        public TextBoxColumnTemplate(string textBinding, HorizontalAlignment horizontalContentAlignment)
        {
            if (textBinding == null) { throw new ArgumentNullException(nameof(textBinding)); }

            TextBinding = textBinding;
            HorizontalContentAlignment = horizontalContentAlignment;
        }

        public string TextBinding { get; }
        public HorizontalAlignment HorizontalContentAlignment { get; }
    }

    public sealed class TextColumnTemplate : ColumnTemplate
    {
        public TextColumnTemplate(string textBinding)
        {
            if (textBinding == null) { throw new ArgumentNullException(nameof(textBinding)); }

            TextBinding = textBinding;
        }

        public string TextBinding { get; }
    }

    public sealed class CheckBoxColumnTemplate : ColumnTemplate
    {
        /// <summary>
        /// Only the checked binding is required; TextBinding stays null when omitted.
        /// </summary>
        public CheckBoxColumnTemplate(string checkedBinding, string textBinding = null)
        {
            if (checkedBinding == null) { throw new ArgumentNullException(nameof(checkedBinding)); }

            CheckedBinding = checkedBinding;
            TextBinding = textBinding;
        }

        public string CheckedBinding { get; }
        public string TextBinding { get; }
    }
}
