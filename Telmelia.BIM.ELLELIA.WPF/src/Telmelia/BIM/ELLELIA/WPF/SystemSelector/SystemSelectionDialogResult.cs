/*
 * Result types of the system selection dialog. Callers switch on the concrete subclass, so each
 * sealed subclass carries only what its choice needs and rejects a null payload. A file choice
 * holds its path, a lift-and-slide choice its system container and type, and a suite choice its
 * system container.
 */
using Telmelia.BIM.ELLELIA.Database.Model;
using System;

namespace Telmelia.BIM.ELLELIA.WPF.SystemSelector
{
    /// <summary>
    /// Has no members; callers throw or return null for subclasses they do not handle.
    /// </summary>
    public abstract class SystemSelectionDialogResult
    {
    }

    public sealed class SystemSelectionSelectedFile : SystemSelectionDialogResult
    {
        public string FileEntry { get; }

        public SystemSelectionSelectedFile(string fileEntry)
        {
            FileEntry = fileEntry ?? throw new ArgumentNullException(nameof(fileEntry));
        }
    }

    public sealed class SystemSelectionSelectedLiftAndSlide : SystemSelectionDialogResult
    {
        public SystemContainer SystemContainer { get; }
        public LiftAndSlideType SelectedLiftAndSlideType { get; }

        public SystemSelectionSelectedLiftAndSlide(SystemContainer systemContainer, LiftAndSlideType selectedLiftAndSlideType)
        {
            SystemContainer = systemContainer ?? throw new ArgumentNullException(nameof(systemContainer));
            SelectedLiftAndSlideType = selectedLiftAndSlideType;
        }
    }

    public sealed class SystemSelectionSelectedSuite : SystemSelectionDialogResult
    {
        public SystemContainer SystemContainer { get; }
        public SystemSelectionSelectedSuite(SystemContainer systemContainer)
        {
            SystemContainer = systemContainer ?? throw new ArgumentNullException(nameof(systemContainer));
        }
    }
}
