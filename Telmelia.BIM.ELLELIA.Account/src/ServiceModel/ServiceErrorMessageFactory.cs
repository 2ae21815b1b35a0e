namespace Telmelia.BIM.ELLELIA.Account.ServiceModel
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Net;
    using System.Net.Sockets;
    using System.ServiceModel;

    /// <summary>
    ///     Factory class to create messages for <see cref="EndpointNotFoundException" />,
    /// <see cref="CommunicationException" />, <see cref="WebException" />.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors", Justification = "This is a factory class.")]
    public sealed class ServiceErrorMessageFactory
    {
        /// <summary>
        ///     Creates the message for the <see cref="EndpointNotFoundException" />.
        /// </summary>
        /// <returns>The translated message.</returns>
        public static string CreateEndpointNotFoundMessage()
        {
            // The two numbers after the German source text are passed to the translation lookup
            // together with it; keep them paired with the text when editing.
            return Framework.Translation.GlobalTranslation.Instance.Tx("Service konnte nicht gefunden oder erreicht werden. Bitte überprüfen Sie, ob eine aktive Internetverbindung besteht.", 900, 416);
        }

        /// <summary>
        ///     Creates the message for the <see cref="WebException" /> (HTTP not found).
        /// </summary>
        /// <returns>The translated message.</returns>
        public static string CreateHttpNotFoundMessage()
        {
            return Framework.Translation.GlobalTranslation.Instance.Tx("Service ist nicht verfügbar. Möglicherweise ist der Service zur Zeit heruntergefahren oder Sie verwenden eine veraltete Applikation.", 900, 415);
        }

        /// <summary>
        ///     Creates the message for the <see cref="ServerTooBusyException" />.
        /// </summary>
        /// <returns>The translated message.</returns>
        public static string CreateServerTooBusyMessage()
        {
            return Framework.Translation.GlobalTranslation.Instance.Tx("Der Service ist zur Zeit ausgelastet. Bitte versuchen Sie es später erneut.", 900, 408);
        }

        /// <summary>
        ///     Creates the message for the <see cref="CommunicationException" />.
        /// </summary>
        /// <returns>The translated message.</returns>
        public static string CreateCommunicationErrorMessage()
        {
            return Framework.Translation.GlobalTranslation.Instance.Tx("Beim Service-Aufruf ist ein Fehler aufgetreten. Bitte versuchen Sie es erneut.", 900, 410);
        }

        /// <summary>
        ///     Creates the message for the <see cref="TimeoutException" />.
        /// </summary>
        /// <returns>The translated message.</returns>
        public static string CreateTimeoutMessage()
        {
            return Framework.Translation.GlobalTranslation.Instance.Tx("Beim Service-Aufruf ist ein Timeout aufgetreten. Bitte versuchen Sie es erneut.", 900, 413);
        }

        /// <summary>
        ///     Creates the message for a database connection fault.
        /// </summary>
        /// <returns>The translated message.</returns>
        private static string CreateDatabaseConnectionFaultMessage()
        {
            return Framework.Translation.GlobalTranslation.Instance.Tx("Verbindung zur Datenbank konnte nicht hergestellt werden. Bitte versuchen Sie es später erneut.", 900, 409);
        }

        /// <summary>
        ///     Creates the message for a validation fault.
        /// </summary>
        /// <returns>The translated message.</returns>
        private static string CreateValidationMessage()
        {
            return Framework.Translation.GlobalTranslation.Instance.Tx("Angegebene Daten sind unvollständig oder fehlerhaft. Bitte überprüfen Sie ihre Eingaben.", 900, 443);
        }

        /// <summary>
        ///     Creates the message for the <see cref="SocketException" />.
        /// </summary>
        /// <returns>The translated message.</returns>
        private static string CreateSocketExceptionFailedMessage()
        {
            return Framework.Translation.GlobalTranslation.Instance.Tx("Es gab ein Problem bei der Verbindung zu dem Server. Bitte erneut versuchen.", 900, 760);
        }

        /// <summary>
        ///     Creates the message for a failed update download.
        /// </summary>
        /// <returns>The translated message.</returns>
        private static string CreateUpdateFailedMessage()
        {
            return Framework.Translation.GlobalTranslation.Instance.Tx("Beim Laden des Updates ist ein Fehler aufgetreten. Bitte laden Sie das Programm erneut von der Hersteller Seite:", 900, 761);
        }

        /// <summary>
        ///     Creates the message for the <see cref="ActionNotSupportedException" />.
        /// </summary>
        /// <returns>The translated message.</returns>
        private static string CreateActionNotFoundException()
        {
            // Shares the text of the failed-update message, so both cases show the same prompt.
            return CreateUpdateFailedMessage();
        }

        /// <summary>
        ///     Generates a message for the specified exception.
        /// </summary>
        /// <param name="exception">
        ///     The <see cref="Exception" /> instance: <see cref="EndpointNotFoundException" />,
        ///     <see cref="CommunicationException" />, <see cref="WebException" />.
        /// </param>
        /// <param name="message">The generated message.</param>
        /// <returns>True if a message could be generated; otherwise false.</returns>
        public static bool TryResolve(Exception exception, out string message)
        {
            // The set remembers every exception already visited so that a cycle in the
            // inner-exception chain ends the walk instead of looping forever; a null exception is
            // stopped by the null case below.
            var iterations = new HashSet<Exception>();
            var actualException = exception;
            string fallbackMessage = null;
            while (!iterations.Contains(actualException))
            {
                iterations.Add(actualException);

                // Case order matters: EndpointNotFoundException and ServerTooBusyException derive
                // from CommunicationException, so they must come before the general
                // CommunicationException case or they would get the generic message.
                switch (actualException)
                {
                    case EndpointNotFoundException:
                        {
                            message = CreateEndpointNotFoundMessage();
                            return true;
                        }

                    case ServerTooBusyException:
                        {
                            message = CreateServerTooBusyMessage();
                            return true;
                        }

                    case FaultException<BimUpdateService.DatabaseConnectionFault>:
                        {
                            message = CreateDatabaseConnectionFaultMessage();
                            return true;
                        }

                    case FaultException<BimUpdateService.ValidationFault>:
                        {
                            message = CreateValidationMessage();
                            return true;
                        }

                    case TimeoutException:
                        {
                            message = CreateTimeoutMessage();
                            return true;
                        }

                    case WebException webException:
                        {
                            // Response is null when no HTTP response arrived, so the
                            // null-conditional yields no status and the walk moves on to the inner
                            // exception.
                            if (((HttpWebResponse)webException.Response)?.StatusCode == HttpStatusCode.NotFound)
                            {
                                message = CreateHttpNotFoundMessage();
                                return true;
                            }

                            // Any other HTTP status is not mapped here; the search continues with
                            // the inner exception.
                            break;
                        }

                    // ActionNotSupportedException also derives from CommunicationException and has
                    // to stay above that case.
                    case ActionNotSupportedException:
                    {
                        message = CreateActionNotFoundException();

                        return true;
                    }

                    case CommunicationException communicationException:
                        {
                            // A communication error that wraps another exception gets no generic
                            // message yet, so the more specific inner cause can still be matched.
                            if (communicationException.InnerException == null)
                            {
                                message = CreateCommunicationErrorMessage();
                                return true;
                            }

                            fallbackMessage = fallbackMessage ?? CreateCommunicationErrorMessage();
                            break;
                        }

                    case SocketException:
                        {
                            message = CreateSocketExceptionFailedMessage();
                            return true;
                        }

                    case QuotaExceededException:
                        {
                            message = CreateUpdateFailedMessage();
                            return true;
                        }

                    // Reached when the inner-exception chain runs out; only a remembered generic
                    // message can be produced.
                    case null:
                        {
                            message = fallbackMessage;
                            return message != null;
                        }

                    default: break;
                }

                actualException = actualException.InnerException;
            }

            message = fallbackMessage;
            return message != null;
        }
    }
}
