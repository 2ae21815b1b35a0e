using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Windows.Dialogs.Models;
using System;

namespace Telmelia.BIM.Shared.Windows.Dialogs.ViewModels
{
	public sealed class InfoViewModel : NotifyingObject
	{
		public ObservableCollectionRange<TextWithTitle> LicenseInformations { get; } = new();
		public ObservableCollectionRange<TextWithTitle> VersionInformations { get; } = new();

		public InfoViewModel(string headline, string licenseInformation, string copyright)
		{
			// Null and empty strings are both rejected here, each with ArgumentNullException.
			if (string.IsNullOrEmpty(headline))
			{
				throw new ArgumentNullException(paramName: nameof(headline));
			}

			if (string.IsNullOrEmpty(licenseInformation))
			{
				throw new ArgumentNullException(paramName: nameof(licenseInformation));
			}

			if (string.IsNullOrEmpty(copyright))
			{
				throw new ArgumentNullException(paramName: nameof(copyright));
			}

			this.Headline = headline;
			this.LicenseInformation = licenseInformation;
			this.Copyright = copyright;
		}

		public string Headline { get; }
		public string LicenseInformation { get; }
		public string Copyright { get; }
	}
}
