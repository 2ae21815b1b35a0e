// Replacement for Xbim.Ifc4.ActorResource and Xbim.Ifc4.UtilityResource (not the real Xbim library): the
// people, organisations, application and owner history IFC4 entities.
using Xbim.Common;
using Xbim.Ifc4.ActorResource;
using Xbim.Ifc4.Interfaces;

namespace Xbim.Ifc4.ActorResource
{
    /// <summary>
    /// Declares the IFC4 person, organisation, application and owner-history entities, each listing
    /// its schema attributes in order. Only some attributes have properties, so the rest are always
    /// written as $, whereas Xbim's classes expose every attribute.
    /// </summary>
    [ExpressAttributes("Identification", "FamilyName", "GivenName", "MiddleNames", "PrefixTitles", "SuffixTitles", "Roles", "Addresses")]
    public sealed class IfcPerson : PersistEntity
    {
        public string FamilyName { get => GetValue<string>(); set => SetValue(value); }

        public string GivenName { get => GetValue<string>(); set => SetValue(value); }
    }

    [ExpressAttributes("Identification", "Name", "Description", "Roles", "Addresses")]
    public sealed class IfcOrganization : PersistEntity
    {
        public string Name { get => GetValue<string>(); set => SetValue(value); }
    }

    [ExpressAttributes("ThePerson", "TheOrganization", "Roles")]
    public sealed class IfcPersonAndOrganization : PersistEntity
    {
        public IfcPerson ThePerson { get => GetValue<IfcPerson>(); set => SetValue(value); }

        public IfcOrganization TheOrganization { get => GetValue<IfcOrganization>(); set => SetValue(value); }
    }
}

namespace Xbim.Ifc4.UtilityResource
{
    [ExpressAttributes("ApplicationDeveloper", "Version", "ApplicationFullName", "ApplicationIdentifier")]
    public sealed class IfcApplication : PersistEntity
    {
        public IfcOrganization ApplicationDeveloper { get => GetValue<IfcOrganization>(); set => SetValue(value); }

        public string Version { get => GetValue<string>(); set => SetValue(value); }

        public string ApplicationFullName { get => GetValue<string>(); set => SetValue(value); }

        public string ApplicationIdentifier { get => GetValue<string>(); set => SetValue(value); }
    }

    [ExpressAttributes("OwningUser", "OwningApplication", "State", "ChangeAction", "LastModifiedDate", "LastModifyingUser", "LastModifyingApplication", "CreationDate")]
    public sealed class IfcOwnerHistory : PersistEntity
    {
        public IfcPersonAndOrganization OwningUser { get => GetValue<IfcPersonAndOrganization>(); set => SetValue(value); }

        public IfcApplication OwningApplication { get => GetValue<IfcApplication>(); set => SetValue(value); }

        public IfcChangeActionEnum? ChangeAction { get => GetValue<IfcChangeActionEnum?>(); set => SetValue(value); }

        /// <summary>
        /// IfcTimeStamp: seconds since 1970-01-01 UTC.
        /// </summary>
        public long CreationDate { get => GetValue<long>(); set => SetValue(value); }
    }
}
