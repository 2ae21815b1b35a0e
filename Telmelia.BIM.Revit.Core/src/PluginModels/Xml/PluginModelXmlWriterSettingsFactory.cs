/*
 * Returns a new settings object on each call, indenting nested elements by two spaces and leaving
 * every other XmlWriterSettings property at its default.
 */
using System.Xml;

namespace Telmelia.BIM.Revit.Core.PluginModels.Xml
{
    public sealed class PluginModelXmlWriterSettingsFactory
    {
        public XmlWriterSettings Generate()
        {
            return new XmlWriterSettings
            {
                Indent = true,
                IndentChars = "  "
            };
        }
    }
}
