/*
 * Holds the construction XML, its 3D counterpart and the meta information of one ELLELIA exchange
 * file, and none of the three may be null. The elevation part is looked up on demand as a direct
 * child of the construction XML and wrapped in an ElevationFileInformation. The static members
 * supply the file extension and a file-dialog filter string.
 */
using System;
using System.Xml.Linq;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.Exchange.DataContainer
{
    public sealed class SimpleAsBimFileInformation
    {
        public XElement ConstructionXml { get; }

        public XElement Construction3DXml { get; }

        public SimpleAsBimMetaInformation MetaInformation { get; }

        public SimpleAsBimFileInformation(XElement constructionXml, XElement construction3DXml, SimpleAsBimMetaInformation metaInformation)
        {
            ConstructionXml = constructionXml ?? throw new ArgumentNullException(nameof(constructionXml));
            Construction3DXml = construction3DXml ?? throw new ArgumentNullException(nameof(construction3DXml));
            MetaInformation = metaInformation ?? throw new ArgumentNullException(nameof(metaInformation));
        }

        public ElevationFileInformation? GetElevationFileInformation()
        {
            // Element finds only a direct child named Elevation. When there is none, callers get
            // null instead of an exception.
            var elevationElement = ConstructionXml.Element("Elevation");

            if (elevationElement != null)
            {
                return new ElevationFileInformation(elevationElement);
            }

            return null;
        }

        public static string SimpleAsBimFileExtension => ".ELLELIA";

        /// <summary>
        /// The label is translated at each access and the text after the bar is the wildcard
        /// pattern, in the form file dialogs expect.
        /// </summary>
        public static string SimpleAsBimFileFilter => "ELLELIA-" + GlobalTranslation.Instance.Tx("Datei", 900, 643) + " | *.ELLELIA";
    }
}
