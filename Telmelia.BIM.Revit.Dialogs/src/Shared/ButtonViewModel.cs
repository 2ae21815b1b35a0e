/*
 * Describes one dialog button for binding. It holds fixed text, an optional tooltip and image, and
 * a click command. Its visibility, enabled, default and cancel flags raise PropertyChanged on
 * every set, even when the value does not change. Static factories build the reset, OK and cancel
 * buttons with localized captions.
 */
#nullable enable

using System;
using System.Windows.Media;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.Revit.Dialogs.Shared;

public sealed class ButtonViewModel : NotifyingObject
{
	/// <summary>
	/// Get-only and created with the button, so a binding to it never needs refreshing.
	/// </summary>
	public RelayCommand Clicked { get; } = new();
	private bool _visible = true;
	private bool _isEnabled = true;
	private bool _isDefault;
	private bool _isCancel;

	public ButtonViewModel(string text, string? toolTip = null, ImageSource? image = null)
	{
		// Null text is rejected, while tooltip and image may stay null.
		Text = text ?? throw new ArgumentNullException(nameof(text));
		ToolTip = toolTip;
		Image = image;
	}

	public string Text { get; }
	public string? ToolTip { get; }
	public ImageSource? Image { get; }

	public bool Visible
	{
		get => _visible;
		set
		{
			_visible = value;
			OnPropertyChanged(nameof(Visible));
		}
	}

	public bool IsEnabled
	{
		get => _isEnabled;
		set
		{
			_isEnabled = value;
			OnPropertyChanged(nameof(IsEnabled));
		}
	}

	public bool IsDefault
	{
		get => _isDefault;
		set
		{
			_isDefault = value;
			OnPropertyChanged(nameof(IsDefault));
		}
	}

	public bool IsCancel
	{
		get => _isCancel;
		set
		{
			_isCancel = value;
			OnPropertyChanged(nameof(IsCancel));
		}
	}

	/// <summary>
	/// Reset takes no default or cancel role, and its enabled state has no default value.
	/// </summary>
	public static ButtonViewModel CreateReset(bool isEnabled)
	{
		return new ButtonViewModel(TranslationSingleton.Instance.Tx("Zurücksetzen", 1000, 356))
		{
			IsEnabled = isEnabled
		};
	}

	/// <summary>
	/// Apply becomes the default button and cancel the cancel button, the roles WPF ties to Enter
	/// and Escape.
	/// </summary>
	public static ButtonViewModel CreateApply(bool isEnabled = true)
	{
		return new ButtonViewModel(TranslationSingleton.Instance.Tx("Ok", 1000, 36))
		{
			IsEnabled = isEnabled,
			IsDefault = true
		};
	}

	public static ButtonViewModel CreateCancel(bool isEnabled = true)
	{
		return new ButtonViewModel(TranslationSingleton.Instance.Tx("Abbrechen", 1000, 37))
		{
			IsEnabled = isEnabled,
			IsCancel = true
		};
	}
}
