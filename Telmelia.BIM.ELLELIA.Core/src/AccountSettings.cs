/*
 * Holds an account's refresh token, last work time, name, email and activation values, all as
 * strings. ApplyFrom overwrites this instance in place with another instance's values.
 */
using System;



namespace Telmelia.BIM.ELLELIA.Core 
{
	namespace Settings
	{
		public sealed class AccountSettings : ISettings<AccountSettings>
		{
			public string RefreshToken { get; set; }

			public string LastWorkDateTime { get; set; }

			public string Username { get; set; }

			public string Fullname { get; set; }

			public string Firstname { get; set; }

			public string Lastname { get; set; }

			public string Email { get; set; }

			/// <summary>
			/// Activation is kept as a string like the other values, not as a bool.
			/// </summary>
			public string IsActivated { get; set; }

			public void ApplyFrom(AccountSettings fromSettings)
			{
				// A null source throws before any property changes.
				if (fromSettings == null)
				{
					throw new ArgumentNullException(nameof(fromSettings));
				}
				// All eight properties are copied as they are, so nulls in the source replace
				// current values.
				RefreshToken = fromSettings.RefreshToken;
				LastWorkDateTime = fromSettings.LastWorkDateTime;
				Username = fromSettings.Username;
				Fullname = fromSettings.Fullname;
				Firstname = fromSettings.Firstname;
				Lastname = fromSettings.Lastname;
				Email = fromSettings.Email;
				IsActivated = fromSettings.IsActivated;
			}

		}

	}
}
