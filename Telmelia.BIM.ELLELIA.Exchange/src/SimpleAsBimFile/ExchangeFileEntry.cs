using System.Xml.Linq;
using Telmelia.BIM.Shared.Xml;

namespace Telmelia.BIM.ELLELIA.Exchange.SimpleAsBimFile
{
    /// <summary>
    /// One file reference in the exchange file, written as a File element whose text is the path
    /// and whose attributes hold type and content.
    /// </summary>
    public sealed class ExchangeFileEntry
    {
        private const string FileXmlKey = "File";
        private const string FileTypeKeyXmlKey = "Type";
        private const string FileContentKeyXmlKey = "FileContent";

        /// <summary>
        /// Gets the type of the file.
        /// </summary>
        /// <value>
        /// The type of the file.
        /// </value>
        public string FileType { get; }

        /// <summary>
        /// Gets the file content.
        /// </summary>
        /// <value>
        /// The file content.
        /// </value>
        public string FileContent { get; }

        /// <summary>
        /// Gets the file path.
        /// </summary>
        /// <value>
        /// The file path.
        /// </value>
        public string FilePath { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExchangeFileEntry"/> class.
        /// </summary>
        /// <param name="fileType">Type of the file.</param>
        /// <param name="fileContent">Content of the file.</param>
        /// <param name="filePath">The file path.</param>
        /// <exception cref="System.ArgumentNullException">
        /// fileType
        /// or
        /// fileContent
        /// or
        /// filePath
        /// </exception>
        public ExchangeFileEntry(string fileType, string fileContent, string filePath)
        {
            // All three values are required, so an entry never carries null and ToXElement can
            // write them without checks.
            FileType = fileType ?? throw new ArgumentNullException(nameof(fileType));
            FileContent = fileContent ?? throw new ArgumentNullException(nameof(fileContent));
            FilePath = filePath ?? throw new ArgumentNullException(nameof(filePath));
        }

        /// <summary>
        /// To the x element.
        /// </summary>
        /// <param name="fileEntry">The file entry.</param>
        /// <exception cref="System.ArgumentNullException">fileEntry</exception>
        public static XElement ToXElement(ExchangeFileEntry fileEntry)
        {
            if (fileEntry == null)
            {
                throw new ArgumentNullException(nameof(fileEntry));
            }

            var fileElement = new XElement(FileXmlKey);
            fileElement.SetValue(fileEntry.FilePath);
            fileElement.SetAttributeValue(FileTypeKeyXmlKey, fileEntry.FileType);
            // The content is stored as an attribute string, so it must be text; XML escaping is
            // done by XElement when the document is written.
            fileElement.SetAttributeValue(FileContentKeyXmlKey, fileEntry.FileContent);
            return fileElement;
        }

        /// <summary>
        /// Froms the x element.
        /// </summary>
        /// <param name="element">The element.</param>
        public static ExchangeFileEntry FromXElement(XElement element)
        {
            // Missing Type or FileContent attributes raise an error rather than giving an entry
            // with empty values; the path is taken from the element text, so a missing text reads
            // as an empty string.
            var fileContentAttribute = element.GetAttributeOrThrow(FileContentKeyXmlKey);
            return new ExchangeFileEntry(
                element.GetAttributeOrThrow(FileTypeKeyXmlKey).Value,
                fileContentAttribute.Value,
                element.Value);
        }
    }
}
