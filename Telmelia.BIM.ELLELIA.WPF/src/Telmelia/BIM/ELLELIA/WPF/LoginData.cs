/*
 * Immutable holder for the signed-in user's data, the licensing type and a debug flag; the user
 * data may not be null.
 */
using System;

namespace Telmelia.BIM.ELLELIA.WPF
{
    public sealed class LoginData
    {
        public LoginData(UserData userData, LicensingType licensingType, bool debugSession)
        {
            UserData = userData ?? throw new ArgumentNullException(nameof(userData));
            LicensingType = licensingType;
            DebugSession = debugSession;
        }

        public UserData UserData { get; }
        public LicensingType LicensingType { get; }
        public bool DebugSession { get; }

        /// <summary>
        /// Uses blank user data with Licensed licensing, so SystemSelection marks no suite as
        /// protected for this login.
        /// </summary>
        public static LoginData CreateEmpty(bool debugSession)
        {
            return new LoginData(UserData.CreateEmpty(), LicensingType.Licensed, debugSession);
        }
    }
}
