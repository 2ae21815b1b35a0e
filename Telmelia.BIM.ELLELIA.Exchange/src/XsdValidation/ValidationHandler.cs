/*
 * Collects schema validation messages as text while a validating reader runs. XmlValidator
 * attaches HandleValidationError to its reader settings and reads ValidationErrors afterwards.
 * Warnings and errors are stored alike, as Line, Position and message, so a warning also makes
 * validation fail.
 */
using System.Collections.Generic;
using System.Xml.Schema;

namespace Telmelia.BIM.ELLELIA.Exchange.XsdValidation;

public sealed class ValidationHandler
{
  private readonly List<string> _validationErrors = new List<string>();

  public System.Collections.Generic.IReadOnlyList<string> ValidationErrors
  {
    get
    {
      return _validationErrors;
    }
  }

  public void HandleValidationError(object sender, ValidationEventArgs validationEvent)
  {
      XmlSeverityType severity = validationEvent.Severity;
      switch (severity)
      {
        case XmlSeverityType.Warning:
        case XmlSeverityType.Error:
          XmlSchemaException exception = validationEvent.Exception;
          _validationErrors.Add($"Line: {exception.LineNumber}, Position {exception.LinePosition}: \"{exception.Message}\"");
          break;
      }
  }
}
