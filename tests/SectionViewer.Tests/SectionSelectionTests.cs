using System;
using System.IO;
using System.Linq;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Database.Tests;
using Telmelia.BIM.ELLELIA.SectionViewer.Items;
using Telmelia.BIM.ELLELIA.SectionViewer.ViewModels;
using Xunit;

namespace Telmelia.BIM.ELLELIA.SectionViewer.Tests
{
    /// <summary>
    /// The SectionViewer's job as far as it runs under Mono: the database group made from a folder as the
    /// Launcher makes it, a suite of it loaded and one of its sections selected, which fills the sides'
    /// view models. SectionViewerViewModel itself (its tree items and the Skia renderer control) is WPF and
    /// does not load under Mono.
    /// </summary>
    public sealed class SectionSelectionTests : IDisposable
    {
        private readonly string _root = SampleCatalogue.CreateTemporaryDirectory();
        private readonly DataAccessorContainerGroup _group;

        public SectionSelectionTests()
        {
            SampleCatalogue.Create(Path.Combine(_root, "Catalogue.sqlite3"));
            _group = new DataAccessorContainerGroupFactory(false).CreateFromDirectory(_root + Path.DirectorySeparatorChar);
        }

        public void Dispose()
        {
            _group.Dispose();
            Directory.Delete(_root, true);
        }

        [Fact]
        public void SelectedSectionShowsItsSidesFromTheDatabase()
        {
            IDataAccessor dataAccessor = _group.DataAccessorContainers.Values.Single().DataAccessor;
            Suite suite = dataAccessor.GetSuiteBy(dataAccessor.GetSuiteDefinitions().Single(definition => definition.Name == "AL70 Window"));
            Section section = suite.Sections.Single(candidate => candidate.Id == 3);

            var side1 = new SectionSidesViewModel();
            var side2 = new SectionSidesViewModel();
            side1.ApplyValues(dataAccessor, suite, section.Side1);
            side2.ApplyValues(dataAccessor, suite, section.Side2);

            // The frame side has no profile of its own and no filling.
            Assert.Equal("-1", side1.ProfileId.Value);
            Assert.Equal(string.Empty, side1.ProfileName.Value);
            Assert.Equal("-1", side1.Filling.Value);

            // The sash side: its profile looked up by id, its glazing, its widths added up.
            Assert.Equal("3", side2.ProfileId.Value);
            Assert.Equal("70.300", side2.ProfileName.Value);
            Assert.Equal("Sash 70 mm", side2.ProfileDescription.Value);
            Assert.Equal($"1 | {Enum.GetName(typeof(FillingType), FillingType.Glass)} | @4,4,@16", side2.Filling.Value);
            Assert.Equal("40", side2.GlassZ.Value);
            Assert.Equal("110", side2.TotalWidth.Value);
            Assert.Equal("110", side2.SectionWidthsExterior.TotalWidth.Value);
            Assert.Equal("50", side2.SectionWidthsExterior.BaseWidth.Value);
            Assert.Equal("-10", side2.SectionWidthsExterior.InsertionWidth.Value);
            Assert.Equal("70", side2.SectionWidthsExterior.SashWidth.Value);

            // As a section that may adjoin another, a favourite shows a heart after its id.
            var possibleSection = new PossibleSectionItem(dataAccessor, section);
            Assert.Equal("3❤", possibleSection.IdText);
            Assert.Equal("0", possibleSection.OrientationText);
            Assert.Equal("2", new PossibleSectionItem(dataAccessor, suite.Sections.Single(candidate => candidate.Id == 2)).IdText);
        }
    }
}
