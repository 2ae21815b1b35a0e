/*
 * Creates SimpleAsBim editors either from a system selection dialog or directly from construction
 * XML. The dialog path maps each kind of selection result to the matching SimpleAsBim constructor.
 * It returns null when the selection is cancelled or a chosen file can't be imported.
 */
using Telmelia.BIM.ELLELIA.Exchange.DataContainer;
using Telmelia.BIM.ELLELIA.Exchange.SimpleAsBimFile;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;
using Telmelia.BIM.ELLELIA.WPF.SystemSelector;
using System;
using System.Xml.Linq;

namespace Telmelia.BIM.ELLELIA.WPF
{
    public static class SimpleAsBimFactory
    {
        /// <summary>
        /// Both elevation sizes must be positive, and only the suite case uses them, starting a
        /// one-row, one-column grid at that size. Example: a suite selection with 1200 and 2400
        /// yields a 1 by 1 model sized 1200 by 2400.
        /// </summary>
        public static SimpleAsBim CreateEditorInstance(StartupInformations startupInformations, int elevationWidth,
                                                       int elevationHeight)
        {
            if(startupInformations == null)
            {
                throw new ArgumentNullException(nameof(startupInformations));
            }

            if(elevationWidth <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(elevationWidth));
            }

            if(elevationHeight <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(elevationHeight));
            }

            var selection = new SystemSelection(startupInformations);
            var state = selection.TrySelectGroup(out var systemSelectionDialogResult, true);
            if(!state)
            {
                return null;
            }

            if(systemSelectionDialogResult is SystemSelectionSelectedFile selectedFile)
            {
                var fileEntry = selectedFile.FileEntry;
                // A failed import shows an error message for that file and returns null, the same
                // value as a cancelled selection, so callers can't tell the two apart from the
                // return value.
                var importState = SimpleAsBimFileReader.TryImportFromFile(fileEntry, out var containerResolver);
                if(!importState)
                {
                    CustomMessageBox.ShowImportErrorMessage(fileEntry);
                    return null;
                }

                var elevationFileInformation = containerResolver.GetElevationFileInformation();
                var elevationXml = elevationFileInformation.GetElevationXml();
                // The file entry is passed on as the origin file path.
                return new SimpleAsBim(startupInformations, elevationXml, fileEntry);
            }

            if(systemSelectionDialogResult is SystemSelectionSelectedLiftAndSlide selectedLiftAndSlide)
            {
                var selectedType = selectedLiftAndSlide.SelectedLiftAndSlideType;
                var systemContainer = selectedLiftAndSlide.SystemContainer;
                return new SimpleAsBim(startupInformations, selectedType, systemContainer);
            }

            if(systemSelectionDialogResult is SystemSelectionSelectedSuite systemSelectionSelectedSuite)
            {
                var systemContainer = systemSelectionSelectedSuite.SystemContainer;
                return new SimpleAsBim(startupInformations, systemContainer, 1, 1,
                                            elevationWidth, elevationHeight);
            }

            // Any other result type is treated as unexpected and throws.
            throw new ArgumentOutOfRangeException(nameof(systemSelectionDialogResult), systemSelectionDialogResult, null);
        }

        public static SimpleAsBim CreateEditorInstance(StartupInformations startupInformations, XElement constructionXml)
        {
            if(startupInformations == null)
            {
                throw new ArgumentNullException(nameof(startupInformations));
            }

            if(constructionXml == null)
            {
                throw new ArgumentNullException(nameof(constructionXml));
            }

            return new SimpleAsBim(startupInformations, constructionXml);
        }
    }
}
