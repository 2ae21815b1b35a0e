/*
 * Root settings object grouping branding, design, program and service sections, each starting as a
 * fresh default instance rather than null.
 */
namespace Telmelia.BIM.ELLELIA.Core.Customization
{
    public sealed class CustomizationModel
    {
        public BrandingModel Branding { get; set; } = new BrandingModel();
        public DesignModel Design { get; set; } = new DesignModel();
        public ProgramModel Program { get; set; } = new ProgramModel();
        public ServiceModel Service { get; set; } = new ServiceModel();
    }
}
