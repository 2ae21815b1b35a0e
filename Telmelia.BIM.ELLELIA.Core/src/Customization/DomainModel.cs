/*
 * Plain settable models for a service: its URL and endpoint, which start as fixed defaults, and
 * the domain it belongs to.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace Telmelia.BIM.ELLELIA.Core.Customization
{
	public sealed class DomainModel
	{
		#region Properties

		/// <summary>
		/// Name and Reference start empty, never null.
		/// </summary>
		public string Name { get; set; } = string.Empty;

		public string Reference { get; set; } = string.Empty;

		#endregion
	}

	public sealed class ServiceModel
	{
		#region Properties

		public string ServiceUrl { get; set; } = "https://bim.vendor.example/";

		public string ServiceEndpoint { get; set; } = "https://bim.vendor.example/updateservice/v1/BimUpdateService.svc";

		/// <summary>
		/// Starts as a new DomainModel, so Domain is non-null unless set to null.
		/// </summary>
		public DomainModel Domain { get; set; } = new DomainModel();

		#endregion
	}
}
