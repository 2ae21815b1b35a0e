/*
 * Checks that a construction's XML export conforms to the embedded ConstructionXml.xsd schema. It
 * exports the construction with the heat transfer flag passed on and loads the result into an
 * XmlDocument. XmlValidator then checks it against the schema stream and supplies the message.
 */
using System;
using System.Xml;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.Exchange.ConstructionXml;

namespace Telmelia.BIM.ELLELIA.Exchange.XsdValidation;

public sealed class XmlFilesValidator
{
	private readonly Construction _construction;
	private readonly bool _heatTransferCalculation;

	/// <summary>
	/// Prefix of embedded schema resource names; the file name is appended to it.
	/// </summary>
	private const string XsdNamespace =
		"Telmelia.BIM.ELLELIA.Exchange.XsdValidation.Schema.";

	public XmlFilesValidator(
		Construction construction,
        bool heatTransferCalculation)
	{
		_construction = construction ?? throw new ArgumentNullException(nameof(construction));
        _heatTransferCalculation = heatTransferCalculation;
    }

	public bool IsConstructionXmlValid(out string errorMessage)
	{
		var stream = 
			Resources.GetFileStream(XsdNamespace + "ConstructionXml.xsd");

		var xContent = new ConstructionExporter(_construction, _heatTransferCalculation)
			.Export();

        var validator = new XmlValidator();

        var content = new XmlDocument();


		using (var xmlReader = xContent.CreateReader())
        {
            content.Load(xmlReader);
	}

        return validator.Validate(content, stream, out errorMessage);
    }
}
