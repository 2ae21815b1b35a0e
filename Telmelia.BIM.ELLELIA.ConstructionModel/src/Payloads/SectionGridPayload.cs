using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.Database.Model;
using System;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Payloads
{
    /// <summary>
    /// Payload to store the currently SectionInstance information. This is used for primitive creation of single sections.
    /// </summary>
    /// <param name="SectionInstance">
    /// The single SectionInstance in the preselection matrix.
    /// </param>
    public sealed record SectionGridPayload : IGridPayload
    {
        /// <summary>
        /// Record equality compares only this field.
        /// </summary>
        private readonly SectionInstance sectionInstance;

        public SectionGridPayload(SectionInstance SectionInstance)
        {
            // A payload cannot be created without a section instance.
            this.sectionInstance = SectionInstance ?? throw new ArgumentNullException("SectionInstance");
        }

        public SectionInstance SectionInstance
        {
            get => this.sectionInstance;
            init => this.sectionInstance = value;
        }

        /// <summary>
        /// Read from the section on every call, so it always reflects the current section and is
        /// not cached.
        /// </summary>
        public TypeOfProfile GetProfileCategory() => this.SectionInstance.Section.GetTypeOfProfile();

        public bool IsProfileCategory(TypeOfProfile profileCategory) => this.GetProfileCategory() == profileCategory;

        public void Deconstruct(out SectionInstance SectionInstance)
        {
            SectionInstance = this.SectionInstance;
        }
    }
}
