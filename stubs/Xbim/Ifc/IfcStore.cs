// Replacement for Xbim.Ifc (not the real Xbim library): the IFC4 store 020 IFC writes into, with editor
// credentials that give every new rooted entity a GlobalId and the owner history, saved as a STEP file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xbim.Common;
using Xbim.Common.Step21;
using Xbim.Ifc4.ActorResource;
using Xbim.Ifc4.Interfaces;
using Xbim.Ifc4.Kernel;
using Xbim.Ifc4.UtilityResource;
using Xbim.IO;

namespace Xbim.Ifc
{
    /// <summary>
    /// Wraps an EntityStore and hooks its EntityCreated, so that each new IfcRoot gets a fresh
    /// GlobalId. When credentials were given, each IfcRoot also gets one shared owner history,
    /// which is built again if a rollback removed it. SaveAs fills empty FILE_NAME fields from the
    /// file name and the credentials, then writes STEP through Part21Writer.
    /// </summary>
    public sealed class IfcStore : IModel, IDisposable
    {
        private readonly EntityStore _store = new EntityStore();
        private readonly XbimEditorCredentials _credentials;
        private IfcOwnerHistory _ownerHistory;

        private IfcStore(XbimEditorCredentials credentials)
        {
            _credentials = credentials;
            _store.EntityCreated = OnEntityCreated;
        }

        public static IfcStore Create(XbimEditorCredentials editorDetails, XbimSchemaVersion schema, XbimStoreType storageType)
        {
            // Only IFC4 models in memory are accepted here, unlike Xbim, which also creates IFC2x3
            // models and database-backed stores.
            if (schema != XbimSchemaVersion.Ifc4 || storageType != XbimStoreType.InMemoryModel)
            {
                throw new NotSupportedException("This replacement holds IFC4 models in memory only.");
            }
            return new IfcStore(editorDetails);
        }

        public StepFileHeader Header { get; } = new StepFileHeader();

        public IEntityCollection Instances => _store;

        public ITransaction BeginTransaction(string name) => _store.BeginTransaction(name);

        public void SaveAs(string fileName, StorageType storageType)
        {
            if (string.IsNullOrEmpty(fileName)) throw new ArgumentNullException(nameof(fileName));
            if (_store.InTransaction)
            {
                throw new InvalidOperationException("The model cannot be saved while a transaction is open.");
            }

            StepFileName name = Header.FileName;
            if (string.IsNullOrEmpty(name.Name)) name.Name = Path.GetFileName(fileName);
            if (_credentials != null)
            {
                if (name.AuthorName.Count == 0) name.AuthorName = new List<string> { $"{_credentials.EditorsGivenName} {_credentials.EditorsFamilyName}".Trim() };
                if (name.Organization.Count == 0) name.Organization = new List<string> { _credentials.EditorsOrganisationName ?? string.Empty };
                if (string.IsNullOrEmpty(name.OriginatingSystem)) name.OriginatingSystem = $"{_credentials.ApplicationFullName} {_credentials.ApplicationVersion}".Trim();
            }
            if (string.IsNullOrEmpty(name.PreprocessorVersion)) name.PreprocessorVersion = "Xbim replacement STEP writer";

            // The storageType argument is ignored here and a STEP file is always written, whereas
            // Xbim's SaveAs uses that argument to choose the format.
            using (StreamWriter writer = new StreamWriter(fileName, false, new UTF8Encoding(false)))
            {
                Part21Writer.Write(writer, Header, _store);
            }
        }

        public void Dispose() => _store.Dispose();

        /// <summary>
        /// Rooted entities get a new GlobalId and, when editor credentials were given, the model's
        /// owner history (made on first use).
        /// </summary>
        private void OnEntityCreated(PersistEntity entity)
        {
            if (entity is not IfcRoot root)
            {
                return;
            }

            root.GlobalId = IfcGloballyUniqueId.ConvertToBase64(Guid.NewGuid());
            if (_credentials != null)
            {
                root.OwnerHistory = GetOwnerHistory();
            }
        }

        private IfcOwnerHistory GetOwnerHistory()
        {
            // A rollback may have taken the owner history out of the model again.
            if (_ownerHistory != null && _store.Contains(_ownerHistory))
            {
                return _ownerHistory;
            }

            IfcPerson person = _store.New<IfcPerson>(p =>
            {
                p.FamilyName = _credentials.EditorsFamilyName;
                p.GivenName = _credentials.EditorsGivenName;
            });
            IfcOrganization organization = _store.New<IfcOrganization>(o => o.Name = _credentials.EditorsOrganisationName ?? string.Empty);
            IfcOrganization developer = _store.New<IfcOrganization>(o => o.Name = _credentials.ApplicationDevelopersName ?? string.Empty);
            IfcApplication application = _store.New<IfcApplication>(a =>
            {
                a.ApplicationDeveloper = developer;
                a.Version = _credentials.ApplicationVersion ?? string.Empty;
                a.ApplicationFullName = _credentials.ApplicationFullName ?? string.Empty;
                a.ApplicationIdentifier = _credentials.ApplicationIdentifier ?? string.Empty;
            });
            _ownerHistory = _store.New<IfcOwnerHistory>(h =>
            {
                h.OwningUser = _store.New<IfcPersonAndOrganization>(u =>
                {
                    u.ThePerson = person;
                    u.TheOrganization = organization;
                });
                h.OwningApplication = application;
                h.ChangeAction = IfcChangeActionEnum.ADDED;
                h.CreationDate = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            });
            return _ownerHistory;
        }
    }

    /// <summary>
    /// Who edits the model with which application; written into the owner history and the file header.
    /// </summary>
    public sealed class XbimEditorCredentials
    {
        public string ApplicationDevelopersName { get; set; }

        public string ApplicationIdentifier { get; set; }

        public string ApplicationVersion { get; set; }

        public string ApplicationFullName { get; set; }

        public string EditorsOrganisationName { get; set; }

        public string EditorsFamilyName { get; set; }

        public string EditorsGivenName { get; set; }
    }

    /// <summary>
    /// The 22-character form of a GUID that IFC uses for GlobalId (128 bits in base 64, first
    /// character 2 bits).
    /// </summary>
    internal static class IfcGloballyUniqueId
    {
        private const string Digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_$";

        public static string ConvertToBase64(Guid guid)
        {
            string hex = guid.ToString("N");
            ulong high = Convert.ToUInt64(hex.Substring(0, 16), 16);
            ulong low = Convert.ToUInt64(hex.Substring(16, 16), 16);

            char[] result = new char[22];
            for (int i = 21; i > 0; i--)
            {
                result[i] = Digits[(int)(low & 63)];
                low = (low >> 6) | (high << 58);
                high >>= 6;
            }
            result[0] = Digits[(int)(low & 3)];
            return new string(result);
        }
    }
}
