namespace Telmelia.BIM.ELLELIA.WPF
{
	/// <summary>
	/// Explicit values fix the integer each mode maps to.
	/// </summary>
	public enum LaunchMode
	{
		StandAlone = 0,
		Hosted = 1,
	}
	
	public enum LicensingType
	{
		Demo,
		NoLicense,
		Licensed,
		// The Info page's name for NoLicense: no licence registered.
		Unregistered = NoLicense
	}
}
