using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.Shared.Translations;
using Telmelia.Framework.Translation;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;

/// <summary>
/// Tooltip view model
/// </summary>
public sealed class TooltipViewModel : NotifyingObject {

	/// <summary>
	/// Description for available further information
	/// </summary>
	public TranslatedText HelpText { get; } = new TranslatedText(() => GlobalTranslation.Instance.Tx("F1 drücken, um weitere Hilfe zu erhalten", 900, 136));

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="headerText">Tooltip header</param>
	/// <param name="descriptionText">Description text</param>
	/// <param name="descriptionImage">Description</param>
	/// <exception cref="ArgumentNullException"></exception>
	public TooltipViewModel(TranslatedText headerText, TranslatedText descriptionText, Stream? descriptionImage = null) {
		this.HeaderText = headerText ?? throw new ArgumentNullException(nameof(headerText));
		this.DescriptionText = descriptionText ?? throw new ArgumentNullException(nameof(descriptionText));
		// The stream is stored as it is given; this class neither copies it nor disposes it.
		this.DescriptionImage = descriptionImage;
	}

	/// <summary>
	/// Gets the header text
	/// </summary>
	public TranslatedText HeaderText { get; }

	/// <summary>
	/// Gets the description text
	/// </summary>
	public TranslatedText DescriptionText { get; }

	/// <summary>
	/// Gets the description image
	/// </summary>
	public Stream? DescriptionImage { get; }

}
