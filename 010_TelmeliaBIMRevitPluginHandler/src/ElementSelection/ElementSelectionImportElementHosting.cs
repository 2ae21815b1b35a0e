/*
 * Pairs a family hosting behavior with its translated label for the hosting combo box. Only the
 * None, Wall and Roof behaviors have labels.
 */
using System;
using Autodesk.Revit.DB;
using Telmelia.BIM.Revit.FamilyGeneration.Extensions;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.Revit.PluginHandler.ElementSelection
{
	public sealed class ElementSelectionImportElementHosting
	{
		public ElementSelectionImportElementHosting(FamilyHostingBehavior hostingBehavior)
		{
			HostingBehavior = hostingBehavior;
			DisplayText = Convert(hostingBehavior);
		}

		public FamilyHostingBehavior HostingBehavior
		{
			get;
		}

		public string DisplayText
		{
			get;
		}

		/// <summary>
		/// Any behavior other than None, Wall or Roof throws ArgumentOutOfRangeException. Because
		/// the constructor calls this method, such a value cannot be turned into a combo entry.
		/// </summary>
		private static string Convert(FamilyHostingBehavior hostingBehavior)
		{
			switch (hostingBehavior)
			{
				case FamilyHostingBehavior.None:
					return GlobalTranslation.Instance.Tx("Generisch", 1000, 378);
				case FamilyHostingBehavior.Wall:
					return GlobalTranslation.Instance.Tx("Wandbasiert", 1000, 377);
				case FamilyHostingBehavior.Roof:
					return GlobalTranslation.Instance.Tx("Dachbasiert", 1000, 426);
				default:
					throw new ArgumentOutOfRangeException(nameof(hostingBehavior), hostingBehavior, null);
			}
		}
	}
}
