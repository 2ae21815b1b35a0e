/*
 * Opens a SimpleAsBim archive, which is a zip file, and extracts the meta information, the
 * construction XML and the 3D construction XML. TryImportFromFile scans the archive entries and
 * parses MetaInformation.xml directly. SimpleAsBim.xml serves as an index: its ConstructionXml and
 * Construction3DXml sections list files that TryGetXmlFilePath finds by path in the same archive.
 * An unsuitable path, a missing piece or an unsupported format version gives false, while a
 * malformed index throws.
 */
using Telmelia.BIM.ELLELIA.Exchange.DataContainer;
using Telmelia.BIM.ELLELIA.Exchange.Exceptions;
using Telmelia.BIM.Shared.Xml;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Schema;

namespace Telmelia.BIM.ELLELIA.Exchange.SimpleAsBimFile
{
    /// <summary>
    /// Reads and imports models from a SimpleAsBim file.
    /// </summary>
    public sealed class SimpleAsBimFileReader
    {
        /// <summary>
        /// Opens a <see cref="SimpleAsBimFileInformation"/> from the given file path.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="fileInformation"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static bool TryImportFromFile(string filePath, out SimpleAsBimFileInformation fileInformation)
        {
            // Defaults to checking the format version.
            return TryImportFromFile(filePath, true, out fileInformation);
        }

        /// <summary>
        /// Opens a <see cref="SimpleAsBimFileInformation"/> from the given file path.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="checkIsSupported">states if the file's format version should be checked if it is supported.</param>
        /// <param name="fileInformation"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static bool TryImportFromFile(string filePath, bool checkIsSupported, out SimpleAsBimFileInformation fileInformation)
        {
            fileInformation = null;
            if (filePath == null)
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            // A missing file, or a name that does not end with the SimpleAsBim extension (compared
            // case-insensitively), gives false before anything is opened.
            if (!File.Exists(filePath) || !filePath.EndsWith(SimpleAsBimFileInformation.SimpleAsBimFileExtension, StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }

            SimpleAsBimMetaInformation metaInformation = null;
            XElement constructionXmlElement = null;
            XElement construction3DXmlElement = null;

            using (FileStream fileStream = File.OpenRead(filePath))
            using (ZipArchive archive = new ZipArchive(fileStream, ZipArchiveMode.Read))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string entryName = entry.FullName;

                    // Entry names are matched exactly and case-sensitively, so only root-level
                    // entries with these names count. Other entries are skipped, and a repeated
                    // name overwrites the earlier result.
                    switch (entryName)
                    {
                        case "MetaInformation.xml":
                            {
                                using Stream stream = entry.Open();

                                metaInformation = SimpleAsBimMetaInformation.FromXElement(XElement.Load(stream));
                            }
                            break;

                        case "SimpleAsBim.xml":
                            {
                                using Stream stream = entry.Open();

                                XElement rootElement = XElement.Load(stream);
                                // The index is resolved while the archive is still open, because
                                // the referenced files are read from it. An index that names a
                                // file the archive lacks throws instead of returning false.
                                if (!TryGetConstructionXmlPath(archive, rootElement, out constructionXmlElement))
                                {
                                    throw new SimpleAsBimFileArchiveFormatException("constructionXml");
                                }

                                if (!TryGet3DXmlPath(archive, rootElement, out construction3DXmlElement))
                                {
                                    throw new SimpleAsBimFileArchiveFormatException("construction3DXml");
                                }
                            }
                            break;
                    }
                }
            }

            // An archive without MetaInformation.xml or SimpleAsBim.xml ends here with false.
            if (constructionXmlElement == null ||
                construction3DXmlElement == null ||
                metaInformation == null)
            {
                return false;
            }

            if (checkIsSupported && !SimpleAsBimFileFormatDescription.IsSupported(metaInformation.FormatVersion))
            {
                return false;
            }

            fileInformation = new SimpleAsBimFileInformation(constructionXmlElement, construction3DXmlElement, metaInformation);
            return true;
        }

        private static bool TryGetConstructionXmlPath(ZipArchive zip, XElement rootElement, out XElement element)
        {
            return TryGetXmlFilePath(zip, rootElement, "ConstructionXml", out element);
        }

        private static bool TryGet3DXmlPath(ZipArchive zip, XElement rootElement, out XElement element)
        {
            return TryGetXmlFilePath(zip, rootElement, "Construction3DXml", out element);
        }

        private static bool TryGetXmlFilePath(ZipArchive zip, XElement rootElement, string key, out XElement element)
        {
            element = null;
            // The matching file entry must have FileContent equal to the key and FileType "xml"
            // without the dot. If there is no such entry, a plain Exception is thrown.
            ExchangeFileEntry file = ReadFilesFromElement(rootElement.GetElementOrThrow(key).GetElementOrThrow("Files"))
                .FirstOrDefault(file => file.FileContent == key && file.FileType == ".xml".TrimStart('.'));
            if (file == null)
            {
                throw new Exception($"Can't find {key} file");
            }
            foreach (ZipArchiveEntry entry in zip.Entries)
            {
                // Backslashes become forward slashes on both sides, so "Data\a.xml" matches
                // "Data/a.xml". The loop does not stop at a match, so the last matching entry
                // wins.
                if (entry.FullName.Replace('\\', '/') == file.FilePath.Replace('\\', '/'))
                {
                    using Stream stream = entry.Open();
                    element = XElement.Load(stream);
                }
            }

            return element != null;
        }

        /// <summary>
        /// The method runs lazily as an iterator, so the Files name check and its exception happen
        /// when FirstOrDefault enumerates, not when the method is called.
        /// </summary>
        private static IEnumerable<ExchangeFileEntry> ReadFilesFromElement(XElement filesElement)
        {
            if (filesElement == null || !filesElement.Name.LocalName.Equals("Files"))
            {
                throw new XmlSchemaException("Expected node 'Files'");
            }

            foreach (XElement fileElement in filesElement.Elements())
            {
                yield return ExchangeFileEntry.FromXElement(fileElement);
            }
        }
    }
}
