/*
 * Loads an XML file and passes its root element and the file's folder to a subclass, which builds
 * the result.
 */
namespace Telmelia.BIM.Revit.Core.Exchange;

using System;
using System.IO;
using System.Xml;

public abstract class XmlImporter<T>
    where T : class
{
    protected abstract T Import(XmlElement rootElement, string workingDirectory);

    public T Import(string filename)
    {
        if (filename == null)
        {
            throw new ArgumentNullException(nameof(filename));
        }

        if (!File.Exists(filename))
        {
            throw new FileNotFoundException(nameof(filename), filename);
        }

        // With no resolver, external DTDs and entities referenced by the file are not fetched.
        var xmlDocument = new XmlDocument { XmlResolver = null };
        xmlDocument.Load(filename);

        var workingDirectory = Path.GetDirectoryName(filename);
        return Import(xmlDocument.DocumentElement, workingDirectory);
    }
}
