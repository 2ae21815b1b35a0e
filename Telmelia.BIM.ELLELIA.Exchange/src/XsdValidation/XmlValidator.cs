/*
 * Validates XML against an XSD schema given as a stream. The overloads chain: a document is
 * serialized to a string, the string becomes a UTF-8 stream, and a schema-validating reader reads
 * that stream to its end. The result is true only when reading threw nothing and no warning or
 * error was reported; errorMessage is then empty.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;

namespace Telmelia.BIM.ELLELIA.Exchange.XsdValidation;

public sealed class XmlValidator
{
	public bool Validate(XmlDocument xmlDocument, Stream xsdStream ,out string errorMessage)
	{
		if (xmlDocument == null)
		{
			throw new ArgumentNullException(nameof(xmlDocument));
		}

		if (xsdStream == null)
		{
			throw new ArgumentNullException(nameof(xsdStream));
		}

		using (var sw = new StringWriter())
        using (var xw = new XmlTextWriter(sw))
        {
			xmlDocument.WriteTo(xw);

			return Validate(sw.ToString(), xsdStream, out errorMessage);
		}
	}

	public bool Validate(string xmlContent, Stream xsdStream, out string errorMessage)
	{
        // An empty string is rejected with ArgumentNullException as well.
        if (string.IsNullOrEmpty(xmlContent))
        {
            throw new ArgumentNullException(nameof(xmlContent));
        }

        if (xsdStream == null)
		{
			throw new ArgumentNullException(nameof(xsdStream));
		}
		
		return Validate(
			new MemoryStream(Encoding.UTF8.GetBytes(xmlContent)), 
			xsdStream, 
			out errorMessage);
	}

	public bool Validate(Stream xmlFile, Stream xsdStream, out string errorMessage)
	{
		if (xmlFile == null)
		{
			throw new ArgumentNullException(nameof(xmlFile));
		}
		if (xsdStream == null)
		{
			throw new ArgumentNullException(nameof(xsdStream));
		}
		
		// Set first so a successful run leaves an empty message.
		errorMessage = string.Empty;
		var validationHandler = new ValidationHandler();

		var settings = new XmlReaderSettings();

		try
		{
			// A null target namespace takes the one the schema declares; a schema that fails to
			// load ends in the catch below.
			settings.Schemas.Add(null, XmlReader.Create(xsdStream));
			settings.CloseInput = true;
			settings.ValidationType = ValidationType.Schema;
			settings.ValidationEventHandler += validationHandler.HandleValidationError;
			settings.ValidationFlags =
				XmlSchemaValidationFlags.ProcessInlineSchema |
				XmlSchemaValidationFlags.ProcessSchemaLocation |
				XmlSchemaValidationFlags.ReportValidationWarnings |
				XmlSchemaValidationFlags.ProcessIdentityConstraints;

			// Validation happens while reading, so the loop only drives the reader to the end;
			// problems go to the handler.
			using var reader = XmlReader.Create(xmlFile, settings);
			while (reader.Read()) ;
		}
		catch (Exception ex)
		{
			// Unreadable XML or schema ends here with the exception's message instead of the
			// collected ones.
			errorMessage = ex.Message;
			return false;
		}

		if (validationHandler.ValidationErrors.Count > 0)
		{
			errorMessage = string.Join(Environment.NewLine, validationHandler.ValidationErrors);
            return false;
		}

        return true;
	}
}
