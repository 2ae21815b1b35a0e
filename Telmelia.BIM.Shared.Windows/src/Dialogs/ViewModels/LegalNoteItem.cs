/*
 * Holds a name and note pair listed in the legal notes view, where null is rejected for either
 * value but empty is allowed.
 */
using System;

namespace Telmelia.BIM.Shared.Windows.Dialogs.ViewModels
{
	public sealed class LegalNoteItem
	{
		public LegalNoteItem(string name, string note)
		{
			this.Name = name ?? throw new ArgumentNullException(paramName: nameof(name));
			this.Note = note ?? throw new ArgumentNullException(paramName: nameof(note));
		}

		public string Name { get; }
		public string Note { get; }
	}
}
