/*
 * Picks the text of a TranslationModel for one fixed culture, trying the exact culture name, then
 * its parent culture, then the default text.
 */
using System;
using System.Globalization;

namespace Telmelia.BIM.Revit.Core.PluginModels
{
	public sealed class TranslationModelReader
	{
		public TranslationModelReader(CultureInfo culutureInfo)
		{
			CultureInfo = culutureInfo ?? throw new ArgumentNullException(nameof(culutureInfo));
		}

		public CultureInfo CultureInfo { get; }

		public bool TryGetTranslation(TranslationModel translationModel, out string translation)
		{
			translation = null;

			if (translationModel == null)
				throw new ArgumentNullException(nameof(translationModel));

			// Directly in culture
			if (translationModel.Translation.TryGetValue(CultureInfo.Name, out translation))
				return true;

			// Or one level above if it was not a neutral culture
			if (!CultureInfo.IsNeutralCulture && translationModel.Translation.TryGetValue(CultureInfo.Parent.Name, out translation))
				return true;

			translation = translationModel.DefaultTranslation;

			// An empty default counts as missing, so the method returns false and resets
			// translation to null.
			if (!string.IsNullOrEmpty(translation))
				return true;

			translation = null;
			return false;
		}
	}
}
