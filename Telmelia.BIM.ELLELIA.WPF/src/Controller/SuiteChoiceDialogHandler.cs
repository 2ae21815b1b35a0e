/*
 * Shows two choice prompts for the case where the suite of a position is missing. One asks whether
 * to pick another suite to load the position with, the other whether to apply the measurements
 * with the found suite. Both texts come from the translation service, share one caption and return
 * the user's choice.
 */
using System;
using Telmelia.BIM.Shared.MVVM;

using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller
{
    public static class SuiteChoiceDialogHandler
    {
        public static bool ShowSelectSuiteChoice()
        {
            string suiteNotFound = GlobalTranslation.Instance.Tx("Suite nicht vorhanden.", 900, 795);
            return CustomMessageBox.ShowChoice(GlobalTranslation.Instance.Tx("Die Suite der Position ist nicht vorhanden.#1Wählen Sie eine Suite, mit welcher die Position stattdessen geladen werden soll.", 900, 914, Environment.NewLine),
                suiteNotFound, false);
        }

        public static bool ShowUseSuiteChoice()
        {
            string suiteNotFound = GlobalTranslation.Instance.Tx("Suite nicht vorhanden.", 900, 795);
            return CustomMessageBox.ShowChoice(
                GlobalTranslation.Instance.Tx("Die genutzte Suite konnte nicht gefunden werden.#1Soll versucht werden die Maße mit dieser Suite anzuwenden?", 900, 794, Environment.NewLine), suiteNotFound, false);
        }
    }
}
