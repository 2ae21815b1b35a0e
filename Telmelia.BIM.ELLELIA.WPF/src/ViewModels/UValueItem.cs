/*
 * Immutable table row of preformatted strings for the U-value dialog; any null argument throws
 * ArgumentNullException.
 */
namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;

/// <summary>
/// Values are kept exactly as given; the caller formats the numbers, as UValueViewModel does.
/// </summary>
public sealed class UValueItem {
	public UValueItem(string area, string type, string typeValue, string surfaceOrLength, string percentage) { 
		Area = area ?? throw new ArgumentNullException(nameof(area));
		Type = type ?? throw new ArgumentNullException(nameof(type));
		TypeValue = typeValue ?? throw new ArgumentNullException(nameof(typeValue));
		SurfaceOrLength = surfaceOrLength ?? throw new ArgumentNullException(nameof(surfaceOrLength));
		Percentage = percentage ?? throw new ArgumentNullException(nameof(percentage));
	}
	public string Area { get; }
	public string Type { get; }
	public string TypeValue { get; }
	public string SurfaceOrLength { get; }
	public string Percentage { get; }
}
