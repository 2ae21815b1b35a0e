using System.Xml;
namespace Telmelia.BIM.Revit.Core.PluginModels.Xml
{
    /// <summary>
    /// Factory for generating <see cref="XmlReaderSettings"/> for reading <see cref="PluginModel"/> XML documents.
    /// </summary>
    public sealed class PluginModelXmlReaderSettingsFactory
    {
        public XmlReaderSettings Generate()
        {
            // DTDs are parsed so entity declarations work, while a null resolver keeps external
            // DTDs and entities from being fetched.
            return new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Parse,
                XmlResolver = null
            };
        }
    }
}
