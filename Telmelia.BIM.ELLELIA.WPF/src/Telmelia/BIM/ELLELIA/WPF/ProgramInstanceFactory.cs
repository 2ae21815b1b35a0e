/*
 * Builds ProgramInstance objects for the editor. The interactive overload shows the system
 * selection dialog with the file handler visible and turns its result into an instance. An
 * imported file becomes construction XML with its path kept, and a lift-and-slide choice keeps its
 * type and system container. A suite choice becomes a one-row, one-column grid of the requested
 * elevation size. It returns null when the user cancels or the file cannot be imported; the other
 * overload wraps given XML without any dialog.
 */
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Exchange.SimpleAsBimFile;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;
using Telmelia.BIM.ELLELIA.WPF.SystemSelector;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace Telmelia.BIM.ELLELIA.WPF
{
    public static class ProgramInstanceFactory
    {
        /// <summary>
        /// Checks the arguments before any UI appears, so a width or height below 1 throws instead
        /// of opening the dialog.
        /// </summary>
        public static ProgramInstance? CreateEditorInstance(StartupInformations startupInformations, int elevationWidth, int elevationHeight)
        {
            if (startupInformations == null)
            {
                throw new ArgumentNullException(nameof(startupInformations));
            }
            if (elevationWidth <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(elevationWidth));
            }
            if (elevationHeight <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(elevationHeight));
            }
            var systemSelection = new SystemSelection(startupInformations);
            // The true argument shows the file handler, so an existing file can be picked as well
            // as a system.
            if (!systemSelection.TrySelectGroup(out var systemSelectionDialogResult, true))
            {
                return null;
            }
            switch (systemSelectionDialogResult)
            {
                case SystemSelectionSelectedFile systemSelectionSelectedFile:
                    {
                        var fileEntry = systemSelectionSelectedFile.FileEntry;
                        // The import error is shown to the user here, so callers only get null and
                        // need not report it again.
                        if (!SimpleAsBimFileReader.TryImportFromFile(fileEntry, out var file))
                        {
                            CustomMessageBox.ShowImportErrorMessage(fileEntry);
                            return null;
                        }
                        var elevationFileInformation = file.GetElevationFileInformation();
                        var constructionXml = elevationFileInformation.GetElevationXml();
                        // fileEntry becomes the origin file path handed on to the editor's file
                        // controller.
                        return new ProgramInstance(startupInformations, constructionXml, fileEntry);
                    }
                case SystemSelectionSelectedLiftAndSlide systemSelectionSelectedLiftAndSlide:
                    {
                        var selectedType = systemSelectionSelectedLiftAndSlide.SelectedLiftAndSlideType;
                        var systemContainer = systemSelectionSelectedLiftAndSlide.SystemContainer;
                        return new ProgramInstance(startupInformations, selectedType, systemContainer);
                    }
                case SystemSelectionSelectedSuite systemSelectionSelectedSuite:
                    {
                        var systemContainer = systemSelectionSelectedSuite.SystemContainer;
                        // The elevation width and height are used only in this branch; a suite
                        // always opens as a 1 by 1 grid.
                        return new ProgramInstance(startupInformations, systemContainer, 1, 1, elevationWidth, elevationHeight);
                    }
                // Reached only by a result subclass that none of the cases above handles.
                default: throw new ArgumentOutOfRangeException(nameof(systemSelectionDialogResult), systemSelectionDialogResult, null);
            }
        }

        public static ProgramInstance CreateEditorInstance(StartupInformations startupInformations, XElement constructionXml)
        {
            if (startupInformations == null)
            {
                throw new ArgumentNullException(nameof(startupInformations));
            }
            if (constructionXml == null)
            {
                throw new ArgumentNullException(nameof(constructionXml));
            }
            return new ProgramInstance(startupInformations, constructionXml);
        }
    }
}
