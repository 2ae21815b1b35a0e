/*
 * A default text plus per-culture texts keyed by culture name, matched without regard to case, so
 * "de-DE" finds "DE-de".
 */
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.Revit.Core.PluginModels
{
	public sealed class TranslationModel
	{
		public string DefaultTranslation { get; set; } = string.Empty;

		public Dictionary<string, string> Translation { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
	}
}
