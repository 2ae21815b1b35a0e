using System.Collections.Generic;

namespace Telmelia.BIM.Revit.PreviewHandler.Model
{
	/// <summary>
	/// A project of the export registry with the elevations read from its elevation list.
	/// </summary>
	public sealed class ProjectModel
	{
		public ProjectModel(string id, string projectName, string quotationNumber, string jobNumber, string personInCharge, IReadOnlyList<ElevationModel> elevationModels)
		{
			Id = id;
			ProjectName = projectName;
			QuotationNumber = quotationNumber;
			JobNumber = jobNumber;
			PersonInCharge = personInCharge;
			ElevationModels = elevationModels;
		}

		public string Id { get; }

		public string ProjectName { get; }

		public string QuotationNumber { get; }

		public string JobNumber { get; }

		public string PersonInCharge { get; }

		public IReadOnlyList<ElevationModel> ElevationModels { get; }
	}
}
