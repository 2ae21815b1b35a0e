/*
 * Exception types for archive errors: an abstract base that carries only a message, and a sealed
 * subtype for format failures.
 */
namespace Telmelia.BIM.ELLELIA.Exchange.Exceptions;

public abstract class SimpleAsBimFileArchiveException : Exception
{
    protected SimpleAsBimFileArchiveException(string message) : base(message)
    {
    }
}

public sealed class SimpleAsBimFileArchiveFormatException : SimpleAsBimFileArchiveException
{
    public SimpleAsBimFileArchiveFormatException(string message) : base(message)
    {
    }
}
