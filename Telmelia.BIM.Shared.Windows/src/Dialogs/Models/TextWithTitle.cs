/*
 * Holds a title and text pair, used for the info view's license and version lists, where nulls are
 * rejected but empty strings pass.
 */
using System;

namespace Telmelia.BIM.Shared.Windows.Dialogs.Models
{
	public sealed class TextWithTitle
	{
		public TextWithTitle(string title, string text)
		{
			this.Title = title ?? throw new ArgumentNullException(paramName: nameof(title));
			this.Text = text ?? throw new ArgumentNullException(paramName: nameof(text));
		}

		public string Title { get; }
		public string Text { get; }
	}
}
