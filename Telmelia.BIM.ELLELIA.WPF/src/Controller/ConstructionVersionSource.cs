/*
 * Adapts a Construction to version control by turning its state into string snapshots and back.
 * GenerateSnapshot serializes the construction as it is now. ApplySnapshot hands a snapshot to a
 * deserializer bound to the same construction and data accessor group. The two public factories
 * choose JSON or XML and pair a serializer and a deserializer of that one format, so a source
 * reads back the kind of text it writes.
 */
using System;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ConstructionModel.Serialization;
using Telmelia.BIM.ELLELIA.Core.VersionControl;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.Shared.Serialization;
using Telmelia.BIM.Shared.Serialization.Json;
using Telmelia.BIM.Shared.Serialization.Xml;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.Controller
{
    public sealed class ConstructionVersionSource : IVersionSource<string>
    {
        public string GenerateSnapshot()
        {
            return _constructionSerializer.Serialize();
        }

        /// <summary>
        /// Null is rejected here; any other string goes straight to the deserializer unchecked.
        /// </summary>
        public void ApplySnapshot(string snapshot)
        {
            if (snapshot is null) throw new ArgumentNullException(nameof(snapshot));
            
            _constructionDeserializer.Deserialize(snapshot);
        }
        
        /// <summary>
        /// Creates a source whose snapshots are JSON text.
        /// </summary>
        public static ConstructionVersionSource CreateJsonBased(Construction construction, DataAccessorContainerGroup dataAccessorContainerGroup)
        {
            if (construction is null) throw new ArgumentNullException(nameof(construction));
            if (dataAccessorContainerGroup is null) throw new ArgumentNullException(nameof(dataAccessorContainerGroup));
            
            return new ConstructionVersionSource(construction, dataAccessorContainerGroup, new JsonSerializer(), new JsonDeserializer());
        }

        /// <summary>
        /// Identical to CreateJsonBased, except that snapshots are written and read as XML.
        /// </summary>
        public static ConstructionVersionSource CreateXmlBased(Construction construction, DataAccessorContainerGroup dataAccessorContainerGroup)
        {
            if (construction is null) throw new ArgumentNullException(nameof(construction));
            if (dataAccessorContainerGroup is null) throw new ArgumentNullException(nameof(dataAccessorContainerGroup));
            
            return new ConstructionVersionSource(construction, dataAccessorContainerGroup, new XmlSerializer(), new XmlDeserializer());
        }

        // private

        private ConstructionVersionSource(Construction construction, DataAccessorContainerGroup dataAccessorContainerGroup, ISerializer serializer, IDeserializer deserializer)
        {
            if (construction is null) throw new ArgumentNullException(nameof(construction));
            if (dataAccessorContainerGroup is null) throw new ArgumentNullException(nameof(dataAccessorContainerGroup));
            if (serializer is null) throw new ArgumentNullException(nameof(serializer));
            if (deserializer is null) throw new ArgumentNullException(nameof(deserializer));
            
            // Both wrappers receive the same Construction instance, so snapshots are taken from
            // and applied to one shared object.
            _constructionSerializer = new ConstructionSerializer(construction, serializer);
            _constructionDeserializer = new ConstructionDeserializer(construction, dataAccessorContainerGroup, deserializer);
        }

        private readonly ConstructionSerializer _constructionSerializer;
        private readonly ConstructionDeserializer _constructionDeserializer;
    }
}
