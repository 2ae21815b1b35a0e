/*
 * Root of the plugin description, holding its identity, localized texts, images, branding, the
 * tab/panel/button tree and a Guid-keyed command table. Nested objects and collections are created
 * with the model and exposed read-only, so callers fill them in place.
 */
using System;
using System.Collections.Generic;

namespace Telmelia.BIM.Revit.Core.PluginModels
{
	public sealed class PluginModel
	{
		public Guid UpgradeCode { get; set; } = Guid.Empty;

		public TranslationModel Name { get; } = new TranslationModel();

		public TranslationModel Description { get; } = new TranslationModel();

		public string SmallImageFilename { get; set; } = string.Empty;

		public string LargeImageFilename { get; set; } = string.Empty;

		public BrandingModel BrandingModel { get; } = new BrandingModel();

		public UserInterfaceModel UserInterfaceModel { get; } = new UserInterfaceModel();

		/// <summary>
		/// Buttons reach their command through its Guid key here.
		/// </summary>
		public Dictionary<Guid, CommandModel> Commands { get; } = new Dictionary<Guid, CommandModel>();
	}
}
