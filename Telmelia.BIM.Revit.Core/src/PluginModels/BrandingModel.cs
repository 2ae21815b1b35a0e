/*
 * Plain data holder for distribution and distributor details; every string starts empty, while
 * DistributionVersion starts out null.
 */
using System;

namespace Telmelia.BIM.Revit.Core.PluginModels
{
	public sealed class BrandingModel
	{
		public string DistributionName { get; set; } = string.Empty;
		public string DistributorName { get; set; } = string.Empty;
		public string DistributorUrl { get; set; } = string.Empty;
		public string DistributorHelpUrl { get; set; } = string.Empty;

		public Version DistributionVersion { get; set; }
	}
}
