/*
 * Reads an export held as a dictionary of streams keyed by entry path, and builds project models
 * from it. ImportProjects reads a fixed registry XML, takes each project's fields and the key of
 * its elevation list, and calls ImportElevations, which parses that list and renders any
 * referenced SVG drawing to a bitmap. A project whose elevation list is absent or has the wrong
 * root is dropped. Missing or wrongly rooted documents give false, but a missing drawing entry
 * throws and ends the whole import.
 */
using Svg;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Telmelia.BIM.Revit.PreviewHandler.Model
{
	public sealed class ProjectRegistryImporter
	{
		public bool ImportProjects(IReadOnlyDictionary<string, Stream> zipStreams, out IReadOnlyList<ProjectModel> importedData)
		{
			importedData = null;

			if (zipStreams == null)
			{
				throw new System.ArgumentNullException(nameof(zipStreams));
			}

			// The registry must be stored under exactly this key; without it nothing is imported.
			if (!zipStreams.TryGetValue("LogiKalExport.xml", out Stream xmlStream))
			{
				return false;
			}

			XmlDocument regDoc = new XmlDocument();
			// Clearing the resolver stops Load from fetching external DTDs or entities named in
			// the document.
			regDoc.XmlResolver = null;
			regDoc.Load(xmlStream);
			if (regDoc.DocumentElement == null)
			{
				return false;
			}

			if (regDoc.DocumentElement.Name != "ProjectRegistry")
			{
				return false;
			}

			if (regDoc.DocumentElement == null)
			{
				throw new System.ArgumentNullException("DocumentElement");
			}

			List<ProjectModel> projects = new List<ProjectModel>();
			// Each child node is cast to XmlElement, so a comment or text node here throws
			// InvalidCastException.
			foreach (XmlElement rootChild in regDoc.DocumentElement.ChildNodes)
			{
				if (rootChild.Name.Equals("Projects"))
				{
					foreach (XmlElement xmlProject in rootChild.ChildNodes)
					{
						// A project without an ID or Location attribute throws
						// NullReferenceException here.
						string id = xmlProject.Attributes["ID"].Value;
						string location = xmlProject.Attributes["Location"].Value;
						// Fields stay empty when their element is absent; unknown elements are
						// ignored, and a repeated element keeps its last value.
						string name = string.Empty, quotationNumber = string.Empty, jobNumber = string.Empty, personInCharge = string.Empty;
						foreach (XmlElement xmlKeyChild in xmlProject.ChildNodes)
						{
							switch (xmlKeyChild.Name)
							{
								case "ProjectName":
									name = xmlKeyChild.InnerText;
									break;
								case "QuotationNumber":
									quotationNumber = xmlKeyChild.InnerText;
									break;
								case "JobNumber":
									jobNumber = xmlKeyChild.InnerText;
									break;
								case "PersonInCharge":
									personInCharge = xmlKeyChild.InnerText;
									break;
							}
						}

						// Location is used as a dictionary key, so it must match the entry path
						// exactly.
						if (ImportElevations(zipStreams, location, name, out IReadOnlyList<ElevationModel> importedElevations))
						{
							// A project is kept even when its elevation list holds no elevations,
							// because ImportElevations still returns true.
							projects.Add(new ProjectModel(id, name, quotationNumber, jobNumber, personInCharge, importedElevations));
						}
					}
				}
			}

			// With no surviving project, the method returns false and importedData stays null.
			if (projects.Count <= 0)
			{
				return false;
			}

			importedData = projects;
			return true;
		}

		/// <summary>
		/// Parses one elevation list and returns one model per child element of ElevationList,
		/// tagged with the owning project's name.
		/// </summary>
		private bool ImportElevations(IReadOnlyDictionary<string, Stream> zipStreams, string elevationListFilename, string projectName, out IReadOnlyList<ElevationModel> importedData)
		{
			importedData = null;
			if (!zipStreams.TryGetValue(elevationListFilename, out Stream xmlStream))
			{
				return false;
			}

			// read xml document
			XmlDocument elevationListDocument = new XmlDocument();
			elevationListDocument.XmlResolver = null;
			elevationListDocument.Load(xmlStream);
			if (elevationListDocument.DocumentElement == null)
			{
				return false;
			}

			if (elevationListDocument.DocumentElement.Name != "Project")
			{
				return false;
			}

			// The indexer returns the first child element with this name, or null.
			XmlElement elevationList = elevationListDocument.DocumentElement["ElevationList"];
			if (elevationList == null)
			{
				return false;
			}

			List<ElevationModel> elevations = new List<ElevationModel>();
			foreach (XmlElement xmlElevation in elevationList)
			{
				string name = null;
				// A null value means the element was absent or its text would not parse.
				double? uValue = null; double? width = null; double? height = null; double? weight = null;
				string supplier = null; string system = null;
				Bitmap positionDrawing = null;
				foreach (XmlElement xmlElevationChild in xmlElevation.ChildNodes)
				{
					switch (xmlElevationChild.Name)
					{
						case "Name":
							name = xmlElevationChild.InnerText;
							break;
						case "UValue":
							{
								// NumberStyles.Any with the invariant culture treats the comma as
								// a group separator, so "1,234.5" parses as 1234.5.
								if (!double.TryParse(xmlElevationChild.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out double v))
								{
									break;
								}
								uValue = v;
								break;
							}
						case "Width":
							{
								if (!double.TryParse(xmlElevationChild.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out double v))
								{
									break;
								}
								width = v;
								break;
							}
						case "Height":
							{
								if (!double.TryParse(xmlElevationChild.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out double v))
								{
									break;
								}
								height = v;
								break;
							}
						case "Supplier":
							{
								supplier = xmlElevationChild.InnerText;
								break;
							}
						case "System":
							{
								system = xmlElevationChild.InnerText;
								break;
							}
						case "Weight":
							{
								if (!double.TryParse(xmlElevationChild.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out double v))
								{
									break;
								}
								weight = v;
								break;
							}
						case "PositionDrawing":
							{
								// The file name comes from the PositionDrawing attribute of the
								// Outside child; if either is missing, no drawing is loaded.
								string svgFilename = xmlElevationChild["Outside"]?.Attributes["PositionDrawing"]?.Value;
								if (svgFilename != null)
								{
									// The SVG key is resolved relative to the elevation list's
									// directory, so list "P1/list.xml" with "a.svg" looks up
									// "P1\a.svg" on Windows.
									string svgPath = Path.GetDirectoryName(elevationListFilename);
									string positionDrawingPath = svgPath == null ? string.Empty : Path.Combine(svgPath, svgFilename);
									if (!zipStreams.TryGetValue(positionDrawingPath, out Stream svgStream))
									{
										// This exception is not caught, so it propagates out of
										// ImportProjects.
										throw new System.Collections.Generic.KeyNotFoundException(nameof(positionDrawingPath));
									}

									SvgDocument svgDocument = SvgDocument.Open<SvgDocument>(svgStream);
									positionDrawing = svgDocument.Draw();
								}
								break;
							}
					}
				}

				// An elevation is added even when every field is still null.
				elevations.Add(new ElevationModel(projectName, name, uValue, width, height, weight, supplier, system, positionDrawing));
			}

			importedData = elevations;
			return true;
		}
	}
}
