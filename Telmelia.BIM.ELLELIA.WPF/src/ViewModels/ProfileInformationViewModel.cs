/*
 * Holds read-only display data for one profile and rejects a null name or description.
 */
using System;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels
{
    public sealed class ProfileInformationViewModel
    {
        public int Id { get; }
        public string Name { get; }
        public string Description { get; }
        public string Width { get; }

        public ProfileInformationViewModel(int id, string name, string description, float width)
        {
            Id = id;
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Description = description ?? throw new ArgumentNullException(nameof(description));

            // The "0" format drops the decimals by rounding, so a width of 62.7 shows as "63 mm".
            Width = width.ToString("0") + " mm";
        }
    }
}
