/*
 * Loads a PluginModel from an existing XML file. Reader settings come from
 * PluginModelXmlReaderSettingsFactory, and the stream is scanned forward to the first Plugin start
 * element, which PluginModelXmlReader then parses.
 */
using System.IO;
using System.Xml;

namespace Telmelia.BIM.Revit.Core.PluginModels.Xml
{
	using static PluginModelXmlDefines;

	public sealed class PluginModelXmlFileReader
	{
		public PluginModel ReadFromFile(string filename)
		{
			if(filename == null)
				throw new System.ArgumentNullException(nameof(filename));
			if(!File.Exists(filename))
				throw new System.IO.FileNotFoundException(nameof(filename), filename);

			var pluginModelXmlReaderSettingsFactory = new PluginModelXmlReaderSettingsFactory();

			var pluginModelXmlReaderSettings = pluginModelXmlReaderSettingsFactory.Generate();

			using (var xmlReader = XmlReader.Create(filename, pluginModelXmlReaderSettings))
			{
				while (xmlReader.Read())
				{
					// The name is matched case-sensitively, and the root and Version elements are
					// passed over.
					if(xmlReader.NodeType != XmlNodeType.Element || !xmlReader.IsStartElement() || !xmlReader.Name.Equals(Keys.Plugin))
						continue;

					var pluginModelXmlReader = new PluginModelXmlReader();
					return pluginModelXmlReader.ReadPluginModel(xmlReader);
				}
			}

			// Reached when no Plugin element occurs anywhere in the file.
			throw new System.Exception($"File '{filename}' does not contain a {nameof(PluginModel)}");
		}
	}
}
