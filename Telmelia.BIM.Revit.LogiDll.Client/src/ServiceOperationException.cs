/*
 * Exception that pairs a caller-supplied message with a WCF fault, keeping the fault in a get-only
 * property rather than as InnerException, which stays null.
 */
#region Using directives

using System;
using System.ServiceModel;

#endregion

namespace Telmelia.BIM.Revit.LogiDll.Client;

[Serializable]
public sealed class ServiceOperationException : Exception
{
    #region Constructors

    public ServiceOperationException(string message, FaultException faultException) : base(message)
    {
        FaultException = faultException;
    }

    #endregion

    #region Properties

    public FaultException FaultException { get; }

    #endregion
}
