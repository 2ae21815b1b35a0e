/*
 * Display wrapper for a filling assignment that shows the captions of its glass filling in a short
 * and a long form.
 */
using System;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.Shared;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels
{
    public sealed class FillingAssignmentItem
    {
        public FillingAssignmentItem(FillingAssignment fillingAssignment)
        {
            FillingAssignment = fillingAssignment ?? throw new ArgumentNullException(nameof(fillingAssignment));
            // An assignment without a glass filling cannot be shown, so it throws here.
            if (!fillingAssignment.TryGetFilling(FillingType.Glass, out var glass))
            {
                throw new Exception("FillingAssigment contains no glass.");
            }

            // The short name prefers the user caption and falls back to the generated caption when
            // the user caption is null or empty.
            DisplayNameShort = string.IsNullOrEmpty(glass.UserCaption) ? glass.GeneratedCaption : glass.UserCaption;

            // For example, user caption "Hall" and generated caption "G1" give "Hall" and "G1" on
            // two lines. Without a user caption, the long name is just the generated caption.
            DisplayNameLong = string.IsNullOrEmpty(glass.UserCaption)
                ? glass.GeneratedCaption
                : $"{glass.UserCaption}{Environment.NewLine}{glass.GeneratedCaption}";
        }

        public string DisplayNameShort { get; }

        public string DisplayNameLong { get; }

        public FillingAssignment FillingAssignment { get; }

        public override string ToString()
        {
            return DisplayNameShort;
        }
    }
}
