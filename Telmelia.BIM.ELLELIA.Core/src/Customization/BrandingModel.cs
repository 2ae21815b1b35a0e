/*
 * Holds the program's branding: manufacturer and program name with non-empty defaults, plus
 * homepage and support URLs and icon and logo references, all empty by default.
 */
namespace Telmelia.BIM.ELLELIA.Core.Customization
{
    public sealed class BrandingModel
    {
        public string Manufacturer { get; set; } = "NORDATOR";
        public string ProgramName { get; set; } = "Simple-as-BIM";
        public string ManufacturerHomepageUrl { get; set; } = string.Empty;
        public string ManufacturerSupportUrl { get; set; } = string.Empty;
        public string ProgramIcon { get; set; } = string.Empty;
        public string BrandingLogo { get; set; } = string.Empty;
    }
}
