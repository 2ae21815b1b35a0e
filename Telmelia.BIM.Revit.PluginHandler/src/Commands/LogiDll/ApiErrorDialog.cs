/*
 * Shows error messages for the elevation commands as modal message boxes. Each text goes through
 * the translation singleton, along with its German default text and two numeric arguments.
 */
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.Dialogs.EnhancedMessageBox;

namespace Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll
{
    public static class ApiErrorDialog
    {
        /// <summary>
        /// Shown when the service returns no data for the requested elevation.
        /// </summary>
        public static void ShowNotFoundMessage()
        {
            EnhancedMessageBoxViewFactory.ShowDialog(TranslationSingleton.Instance.Tx("Die Position konnte über die API nicht gefunden werden.", 1000, 106));
        }

        /// <summary>
        /// Shown when splitting is refused because the chosen instances belong to a fabrication lot
        /// whose status is production or completed.
        /// </summary>
        public static void ShowSplitFabricationLotAnyMessage()
        {
            EnhancedMessageBoxViewFactory.ShowDialog(TranslationSingleton.Instance.Tx("Es wurden Instanzen zum Aufteilen ausgewählt, die mit einem Fertigungslos verknüpft sind, welches den Status 'Produktion' oder 'Abgeschlossen' hat. Das Aufteilen ist daher nicht möglich.", 1000, 547));
        }

        /// <summary>
        /// The editing counterpart of the split message, used when such a fabrication lot blocks
        /// the edit.
        /// </summary>
        public static void ShowEditFabricationLotAnyMessage()
        {
            EnhancedMessageBoxViewFactory.ShowDialog(TranslationSingleton.Instance.Tx("Es wurde eine Position zum Bearbeiten ausgewählt, die mit einem Fertigungslos verknüpft ist, welches den Status 'Produktion' oder 'Abgeschlossen' hat. Das Bearbeiten ist daher nicht möglich.", 1000, 548));
        }

        /// <summary>
        /// Shown when the elevation is locked and cannot be edited.
        /// </summary>
        public static void ShowEditElevationLockedMessage()
        {
            EnhancedMessageBoxViewFactory.ShowDialog(TranslationSingleton.Instance.Tx("Die ausgewählte Position kann nicht bearbeitet werden, da sie aktuell gesperrt ist.", 1000, 549));
        }

        /// <summary>
        /// Shown when the elevation is locked and cannot be split.
        /// </summary>
        public static void ShowSplitElevationLockedMessage()
        {
            EnhancedMessageBoxViewFactory.ShowDialog(TranslationSingleton.Instance.Tx("Die ausgewählte Position kann nicht aufgeteilt werden, da sie aktuell gesperrt ist.", 1000, 550));
        }

        /// <summary>
        /// Tells the user that the elevation must be synchronized before it can be split.
        /// </summary>
        public static void ShowRequireSynchronizationMessage()
        {
            EnhancedMessageBoxViewFactory.ShowDialog(TranslationSingleton.Instance.Tx("Die Position ist nicht vollständig synchronisiert. Sie müssen die Position synchronisieren um die Position aufteilen zu können.", 1000, 427));
        }

        /// <summary>
        /// General failure message for a split that did not succeed.
        /// </summary>
        public static void ShowSplitErrorMessage()
        {
            EnhancedMessageBoxViewFactory.ShowDialog(TranslationSingleton.Instance.Tx("Die Position konnte nicht aufgeteilt werden.", 1000, 294));
        }
    }
}
