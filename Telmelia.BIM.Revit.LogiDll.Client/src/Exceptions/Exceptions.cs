using System;
using System.ServiceModel;
using JetBrains.Annotations;

namespace Telmelia.BIM.Revit.LogiDll.Client.Exceptions
{
    ///<summary>Base exception for client exceptions.</summary>
    [PublicAPI]
    [Serializable]
    public abstract class ServiceException : Exception
    {
        /// <summary>
        /// Abstract so callers can catch every client failure by this single base type.
        /// </summary>
        protected ServiceException(string message) : base(message) { }
    }

    ///<summary>Exception when client gets wcf fault exception.</summary>
    [PublicAPI]
    [Serializable]
    public sealed class ServiceFaultException : ServiceException
    {
        /// <summary>
        /// The original fault is kept so callers can inspect its detail beyond the logged message.
        /// </summary>
        public ServiceFaultException(string message, FaultException faultException) : base(message) => FaultException = faultException;

        /// <summary>Wcf fault exception who is cause of this exception.</summary>
        public FaultException FaultException { get; }
    }

    ///<summary>Exception thrown when initialization of service fault.</summary>
    [PublicAPI]
    [Serializable]
    public sealed class ServiceInitException : ServiceException
    {
        /// <summary>
        /// Thrown when the helper process cannot be launched or no client can be created for it.
        /// </summary>
        public ServiceInitException(string message) : base(message) { }
    }
}
