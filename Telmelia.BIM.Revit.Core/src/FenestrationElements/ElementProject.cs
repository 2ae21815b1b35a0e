/*
 * Immutable record of a project's descriptive data: an element identifier plus ten text fields,
 * among them organization, building, author, number, address, client, status and issue date. Every
 * argument must be non-null or the constructor throws ArgumentNullException. Empty strings are
 * accepted, so a caller without a value must pass string.Empty, not null. The issue date is kept
 * as plain text and is never parsed or checked as a date.
 */
using System;

namespace Telmelia.BIM.Revit.Core.FenestrationElements
{
    public sealed class ElementProject
    {
        public ElementIdentifier ElementId { get; }
        
        public string Name { get; }
        
        public string OrganizationName { get; }
        
        public string OrganizationDescription { get; }
        
        public string BuildingName { get; }
        
        public string Author { get; }
        
        public string Number { get; }
        
        public string Address { get; }
        
        public string ClientName { get; }
        
        public string Status { get; }
        
        public string IssueDate { get; }

        public ElementProject(ElementIdentifier elementId, string name, string organizationName, string organizationDescription, string buildingName, string author, string number, string address, string clientName, string status, string issueDate)
        {
            ElementId = elementId ?? throw new ArgumentNullException(nameof(elementId));
            Name = name ?? throw new ArgumentNullException(nameof(name));
            OrganizationName = organizationName ?? throw new ArgumentNullException(nameof(organizationName));
            OrganizationDescription = organizationDescription ?? throw new ArgumentNullException(nameof(organizationDescription));
            BuildingName = buildingName ?? throw new ArgumentNullException(nameof(buildingName));
            Author = author ?? throw new ArgumentNullException(nameof(author));
            Number = number ?? throw new ArgumentNullException(nameof(number));
            Address = address ?? throw new ArgumentNullException(nameof(address));
            ClientName = clientName ?? throw new ArgumentNullException(nameof(clientName));
            Status = status ?? throw new ArgumentNullException(nameof(status));
            IssueDate = issueDate ?? throw new ArgumentNullException(nameof(issueDate));
        }
    }
}
