/*
 * Wraps an XML element that must be named Elevation, rejecting any other element when it is
 * constructed, and hands out deep copies of it so callers cannot change the stored element. A
 * static helper loads such an element from a file path and returns false for an empty path or a
 * missing file.
 */
using System;
using System.Xml.Linq;
using System.Xml.Schema;

namespace Telmelia.BIM.ELLELIA.Exchange.DataContainer
{
    public sealed class ElevationFileInformation
    {
        private readonly XElement _elevationXml;

        public ElevationFileInformation(XElement elevationXml)
        {
            if (elevationXml == null)
            {
                throw new ArgumentNullException(nameof(elevationXml));
            }

            if (elevationXml.Name != "Elevation")
            {
                throw new XmlSchemaException();
            }

            _elevationXml = elevationXml;
        }

        public XElement GetElevationXml()
        {
            // The XElement copy constructor copies the whole subtree, so edits to the returned
            // element leave the stored one untouched.
            return new XElement(_elevationXml);
        }

        public static bool TryImportFromFile(string filename, out ElevationFileInformation fileInformation)
        {
            fileInformation = null;

            if (string.IsNullOrEmpty(filename))
            {
                return false;
            }

            if (!System.IO.File.Exists(filename))
            {
                return false;
            }

            // Load and the constructor can still throw here, for malformed XML or a root with
            // another name. Only the two path checks above lead to a false result.
            var elevationElement = XElement.Load(filename);

            fileInformation = new ElevationFileInformation(elevationElement);
            
            return true;
        }
    }
}
