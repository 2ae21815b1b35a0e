/*
 * Reads a project registry XML into elevation models in two passes. First, each Project element
 * under Projects becomes a Project carrying the shared metadata, its contact details and its
 * addresses, and its Location attribute is kept. Then each recorded file is resolved against the
 * working directory and imported by an elevation registry importer bound to that project. Because
 * all projects are parsed before any elevation file is opened, a malformed project entry fails the
 * import before any elevation file is read.
 */
using Telmelia.BIM.Revit.Core.ElevationModels;
using Telmelia.BIM.Shared.Xml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Telmelia.BIM.Revit.Core.Exchange.L2B
{
    /// <inheritdoc />
    public sealed class L2BProjectRegistryImporter : XmlImporter<IEnumerable<ElevationModel>>
    {
        /// <summary>
        /// Shared by every Project this importer creates.
        /// </summary>
        private readonly Metadata _metadata;



        /// <summary>
        /// Initializes a new instance of the L2BProjectRegistryImporter.
        /// </summary>
        /// <param name="metadata">The metadata to use</param>
        public L2BProjectRegistryImporter(Metadata metadata)
        {
            _metadata = metadata ?? throw new ArgumentNullException(nameof(metadata));
        }

        



        /// <inheritdoc />
        protected override IEnumerable<ElevationModel> Import(XmlElement rootElement, string workingDirectory)
        {
            XmlUtils.HasNameOrThrow(rootElement, "ProjectRegistry");

            var projectsElement = XmlUtils.GetElementOrThrow(rootElement, "Projects");

            // Pairs each parsed project with its elevation file name so files are read only after
            // the whole registry has been parsed.
            var elevationSecondaryFiles = new List<(Project, string)>();
            foreach (XmlElement projectElement in projectsElement.ChildNodes)
            {
                XmlUtils.HasNameOrThrow(projectElement, "Project");

                _ = XmlUtils.GetAttributeOrThrow(projectElement, "ID").Value;
                string organizationName = XmlUtils.GetElementOrThrow(projectElement, "ProjectName").InnerText;
                // Guid.Parse throws a FormatException when ProjectGuid does not hold a valid Guid.
                Guid uniqueId = Guid.Parse(XmlUtils.GetElementOrThrow(projectElement, "ProjectGuid").InnerText);
                string quotationNumber = XmlUtils.GetElementOrThrow(projectElement, "QuotationNumber").InnerText;
                string jobNumber = XmlUtils.GetElementOrThrow(projectElement, "JobNumber").InnerText;
                string personInCharge = XmlUtils.GetElementOrThrow(projectElement, "PersonInCharge").InnerText;
                XmlElement addressesElement = XmlUtils.GetElementOrThrow(projectElement, "Addresses");
                Addresses projectAddress = ImportAddresses(addressesElement);
                // Location is a file name relative to the working directory and is combined with
                // it in the second pass.
                string elevationsFileName = XmlUtils.GetAttributeOrThrow(projectElement, "Location").Value;

                Project elevationProject = new Project(_metadata, organizationName, uniqueId, quotationNumber, jobNumber, personInCharge, projectAddress);
                elevationSecondaryFiles.Add((elevationProject, elevationsFileName));
            }

            List<ElevationModel> elevationModels = new List<ElevationModel>();
            foreach (var (project, elevationFileName) in elevationSecondaryFiles)
            {
                var projectImporter = new L2BElevationRegistryImporter(project);
                string elevationFileLocation = Path.Combine(
                    workingDirectory,
                    elevationFileName);
                // Models from all projects go into one list in registry order, each project's
                // models following those of the previous project.
                elevationModels.AddRange(projectImporter.Import(elevationFileLocation));
            }

            return elevationModels;
        }

        /// <summary>
        /// All four address roles are required, each wrapping one Address element, and a missing
        /// role or Address throws.
        /// </summary>
        private Addresses ImportAddresses(XmlElement addressesElement)
        {
            XmlUtils.HasNameOrThrow(addressesElement, "Addresses");

            return new Addresses(
                ImportAddress(XmlUtils.GetElementOrThrow(XmlUtils.GetElementOrThrow(addressesElement, "Customer"), "Address")),
                ImportAddress(XmlUtils.GetElementOrThrow(XmlUtils.GetElementOrThrow(addressesElement, "Project"), "Address")),
                ImportAddress(XmlUtils.GetElementOrThrow(XmlUtils.GetElementOrThrow(addressesElement, "Shipping"), "Address")),
                ImportAddress(XmlUtils.GetElementOrThrow(XmlUtils.GetElementOrThrow(addressesElement, "Architect"), "Address")));
        }

        /// <summary>
        /// Each of the eleven fields must exist as an element; an empty element yields an empty
        /// string rather than an error.
        /// </summary>
        private Address ImportAddress(XmlElement addressElement)
        {
            XmlUtils.HasNameOrThrow(addressElement, "Address");

            return new Address(
                XmlUtils.GetElementOrThrow(addressElement, "Salutation").InnerText,
                XmlUtils.GetElementOrThrow(addressElement, "Name1").InnerText,
                XmlUtils.GetElementOrThrow(addressElement, "Name2").InnerText,
                XmlUtils.GetElementOrThrow(addressElement, "Street").InnerText,
                XmlUtils.GetElementOrThrow(addressElement, "City").InnerText,
                XmlUtils.GetElementOrThrow(addressElement, "Country").InnerText,
                XmlUtils.GetElementOrThrow(addressElement, "Fao").InnerText,
                XmlUtils.GetElementOrThrow(addressElement, "Phone1").InnerText,
                XmlUtils.GetElementOrThrow(addressElement, "Phone2").InnerText,
                XmlUtils.GetElementOrThrow(addressElement, "Telefax").InnerText,
                XmlUtils.GetElementOrThrow(addressElement, "Email").InnerText
            );
        }
    }
}
