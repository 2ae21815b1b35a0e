using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;

namespace Telmelia.BIM.Revit.Core.Exchange.B2L {
    /// <summary>
    /// Represents the B2L ZIP exporter.
    /// </summary>
    /// <typeparam name="T">The Revit element type.</typeparam>
    public sealed class ElevationZipExporter<T> where T : class {
        #region Fields

        /// <summary>
        /// Only collaborator; the exporter itself only adds the ZIP container around the XML that
        /// this produces.
        /// </summary>
        private readonly ElevationXmlExporter<T> _elevationXmlExporter;

        #endregion

        #region Public Methods

        /// <summary>
        /// Writes the specified fenestration elements to the specified ZIP file.
        /// </summary>
        /// <param name="filename">The destination ZIP file.</param>
        /// <param name="elevationXmlElements">The fenestration elements.</param>
        public void WriteToFile(string filename, params ElevationXmlElement<T>[] elevationXmlElements) {
            if (filename == null) {
                throw new ArgumentNullException(nameof(filename));
            }
            if (elevationXmlElements == null) {
                throw new ArgumentNullException(nameof(elevationXmlElements));
            }
            if (elevationXmlElements.Length == 0) {
                throw new ArgumentException("Value cannot be an empty collection.", nameof(elevationXmlElements));
            }

            // FileMode.Create truncates an existing file, so an earlier export at the same path is
            // replaced, never appended to.
            using (var fileStream = new FileStream(Path.Combine(filename), FileMode.Create)) {
                WriteStream(fileStream, elevationXmlElements);
            }
        }

        /// <summary>
        /// Writes the specified fenestration elements to the specified stream.
        /// </summary>
        /// <param name="stream">The output uncompressed data stream.</param>
        /// <param name="elevationXmlElements">The fenestration elements.</param>
        public void WriteToStream(Stream stream, params ElevationXmlElement<T>[] elevationXmlElements) {
            if (stream == null) {
                throw new ArgumentNullException(nameof(stream));
            }
            if (elevationXmlElements == null) {
                throw new ArgumentNullException(nameof(elevationXmlElements));
            }
            if (elevationXmlElements.Length == 0) {
                throw new ArgumentException("Value cannot be an empty collection.", nameof(elevationXmlElements));
            }

            // Validation is repeated in both public entry points because WriteStream itself checks
            // nothing.
            WriteStream(stream, elevationXmlElements);
        }

        #endregion

        #region Private Methods

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Entry disposal out of memory scope! Steams between ZipArchiveEntry and final stream!")]
        private void WriteStream(Stream stream, params ElevationXmlElement<T>[] elevationXmlElements) {
            // leaveOpen is true so the caller's stream stays usable after the archive is disposed;
            // the file overload closes its own FileStream instead.
            using (var archive = new ZipArchive(stream, ZipArchiveMode.Create, true)) {
                // The entry stream must be disposed before the archive, or the entry's data is not
                // complete when the archive writes its central directory.
                using (var entryStream = archive.CreateEntry("Export.xml").Open()) {
                    // Every element goes into the single entry named Export.xml; the archive never
                    // holds more than one entry.
                    _elevationXmlExporter.WriteToStream(entryStream, elevationXmlElements);
                }
            }
        }

        #endregion

        #region ElevationZipExporter Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ElevationZipExporter&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="elevationXmlExporter">The B2L convention XML exporter.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if elevationXmlExporter is null.
        /// </exception>
        public ElevationZipExporter(ElevationXmlExporter<T> elevationXmlExporter) {
            // Null is rejected here so WriteStream never has to check the exporter.
            _elevationXmlExporter = elevationXmlExporter ?? throw new ArgumentNullException(nameof(elevationXmlExporter));
        }

        #endregion
    }
}
