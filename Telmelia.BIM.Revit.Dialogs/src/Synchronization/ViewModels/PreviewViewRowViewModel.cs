/*
 * A labelled row of the preview. It has a fixed header, an optional header tooltip, and changeable
 * content text with its own tooltip.
 */
using System;

using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Revit.Dialogs.Synchronization.ViewModels
{
    public sealed class PreviewViewRowViewModel : NotifyingObject
    {
        private string _content = null;
        private string _contentTooltip = null;

        /// <summary>
        /// Chains to the header-only constructor first, so a null header throws before the tooltip
        /// is checked. Both arguments must be non-null.
        /// </summary>
        public PreviewViewRowViewModel(string header, string headerTooltip) :
            this(header)
        {
            HeaderTooltip = headerTooltip ?? throw new System.ArgumentNullException(nameof(headerTooltip));
        }

        /// <summary>
        /// Leaves HeaderTooltip null. PreviewViewModel builds all its rows with this form.
        /// </summary>
        public PreviewViewRowViewModel(string header)
        {
            Header = header ?? throw new System.ArgumentNullException(nameof(header));
        }

        public string Header { get; }

        public string HeaderTooltip { get; }

        public string Content
        {
            get
            {
                return _content;
            }
            set
            {
                _content = value;
                base.OnPropertyChanged(nameof(Content));
            }
        }

        public string ContentTooltip
        {
            get
            {
                return _contentTooltip;
            }
            set
            {
                _contentTooltip = value;
                base.OnPropertyChanged(nameof(ContentTooltip));
            }
        }
    }
}
