/*
 * Saves a PluginModel as an XML document: a Definition root holding the current format Version,
 * followed by whatever PluginModelXmlWriter emits for the model.
 */
using System.Xml;

namespace Telmelia.BIM.Revit.Core.PluginModels.Xml
{
	using static PluginModelXmlDefines;

	public sealed class PluginModelXmlFileWriter
	{
		public void WriteToFile(PluginModel pluginModel, string filename)
		{
			if(pluginModel == null)
				throw new System.ArgumentNullException(nameof(pluginModel));
			if(filename == null)
				throw new System.ArgumentNullException(nameof(filename));

			var pluginModelXmlWriterSettingsFactory = new PluginModelXmlWriterSettingsFactory();
			var pluginModelXmlWriterSettings = pluginModelXmlWriterSettingsFactory.Generate();

			// XmlWriter.Create creates or overwrites the file, and the using block disposes the
			// writer, flushing and closing it even if writing throws.
			using (var xmlWriter = XmlWriter.Create(filename, pluginModelXmlWriterSettings))
			{
				xmlWriter.WriteStartDocument();

				xmlWriter.WriteStartElement(Keys.RootNode);
				// Version is written first so that it precedes the plugin content.
				xmlWriter.WriteElementString(Keys.Version, PluginModelVersion.ToString());

				var pluginModelXmlWriter = new PluginModelXmlWriter();
				pluginModelXmlWriter.WritePluginModel(xmlWriter, pluginModel);

				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndDocument();
			}
		}
	}
}
