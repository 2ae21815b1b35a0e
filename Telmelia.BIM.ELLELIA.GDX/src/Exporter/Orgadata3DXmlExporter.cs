/*
 * Writes a node tree as indented UTF-8 XML through Pm3DXmlWriter, targeting a caller's stream, a
 * newly created file or a string. The file and string variants both route through ExportToStream.
 */
using Telmelia.BIM.Gdx.Exchange.LegacyXml.Writer;
using Telmelia.BIM.Gdx.Graph.Core;
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace Telmelia.BIM.ELLELIA.GDX.Exporter
{
	public static class Orgadata3DXmlExporter
	{
		public static void ExportToStream(Node rootNode, Stream stream)
		{
			if (stream is null)
			{
				throw new ArgumentNullException(nameof(stream));
			}

			if (rootNode is null)
			{
				throw new ArgumentNullException(nameof(rootNode));
			}

			// leaveOpen is true, so disposing the writer flushes the XML but leaves the caller's
			// stream open for reading back or further use.
			using (StreamWriter streamWriter = new StreamWriter(stream, Encoding.UTF8, 4096, true))
			{
				XmlWriterSettings settings = new XmlWriterSettings
				{
					Indent = true
				};

				Pm3DXmlWriter writer = new Pm3DXmlWriter(streamWriter, settings);
				writer.Write(rootNode);
			}
		}

		public static void ExportToFile(Node rootNode, string filename)
		{
			if (rootNode is null)
			{
				throw new ArgumentNullException(nameof(rootNode));
			}

			if (string.IsNullOrEmpty(filename))
			{
				throw new ArgumentException($"{nameof(filename)} cannot be null or empty.");
			}

			using (FileStream fs = new FileStream(filename, FileMode.Create))
			{
				ExportToStream(rootNode, fs);
			}
		}

		public static void ExportToString(
					Node rootNode,
			out string content)
		{
			if (rootNode is null)
			{
				throw new ArgumentNullException(nameof(rootNode));
			}

			using (MemoryStream ms = new MemoryStream())
			{
				ExportToStream(rootNode, ms);

				// Rewinding is needed before reading. The reader detects and drops the UTF-8 byte
				// order mark that the writer emits.
				ms.Position = 0;

				using (StreamReader streamReader = new StreamReader(ms, Encoding.UTF8, true, 4096, true))
				{
					content = streamReader.ReadToEnd();
				}
			}
		}
	}
}
