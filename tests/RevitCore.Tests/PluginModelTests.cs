/*
 * Reads the shipped plug-in definition XML with PluginModelXmlFileReader and checks the resulting
 * model: the ribbon layout, that the buttons and their commands reach each built-in job, caption
 * translation with fallback, a write-and-read round trip, a compact re-save, and refusal of broken
 * definitions. AllButtons flattens the nested tab, panel and item tree so several tests can
 * compare button lists. Tests that need a file build a temp path with a GUID name and delete it in
 * a finally block, so a failed assertion still removes it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Telmelia.BIM.Revit.Core.PluginModels;
using Telmelia.BIM.Revit.Core.PluginModels.Xml;
using Xunit;

namespace Telmelia.BIM.Revit.Core.Tests
{
    /// <summary>
    /// The plug-in's shipped configuration (009/Config/PluginDefinition.xml) read as the plug-in reads it.
    /// </summary>
    public sealed class PluginModelTests
    {
        /// <summary>
        /// The path is resolved beside the test assembly, so the Config folder must be copied to
        /// the test output directory.
        /// </summary>
        private static string ShippedDefinition =>
            Path.Combine(Path.GetDirectoryName(typeof(PluginModelTests).Assembly.Location)!, "Config", "PluginDefinition.xml");

        /// <summary>
        /// SplitButtonModel is itself a ButtonModel, so its case must stay above the ButtonModel
        /// case or its push buttons would be dropped; a split yields itself first, then its
        /// children. A stacked group yields only its children, and any other item kind yields
        /// nothing.
        /// </summary>
        private static IEnumerable<ButtonModel> AllButtons(PluginModel model) =>
            model.UserInterfaceModel.Tabs.SelectMany(tab => tab.Panels).SelectMany(panel => panel.Items).SelectMany(item => item switch
            {
                SplitButtonModel split => new ButtonModel[] { split }.Concat(split.PushButtons),
                StackedButtonsModel stacked => stacked.PushButtons,
                ButtonModel button => new[] { button },
                _ => Array.Empty<ButtonModel>()
            });

        [Fact]
        public void ShippedDefinition_HasAButtonForEachBuiltInJob()
        {
            var model = new PluginModelXmlFileReader().ReadFromFile(ShippedDefinition);

            // Panels are checked by their default (German) caption, in ribbon order.
            var tab = Assert.Single(model.UserInterfaceModel.Tabs);
            Assert.Equal(new[] { "ELLELIA", "LogiKal", "Datei", "Extras" }, tab.Panels.Select(panel => panel.Caption.DefaultTranslation));
            // Index 1 is the LogiKal panel from the list above; items 0, 1 and 3 are checked by
            // position, so reordering the XML breaks these asserts.
            var logiKal = tab.Panels[1].Items;
            Assert.IsType<StackedButtonsModel>(logiKal[0]);
            Assert.True(logiKal[1].IsFollowedBySplitter);
            var split = Assert.IsType<SplitButtonModel>(logiKal[3]);
            Assert.Single(split.PushButtons);

            // Every button names a command held by the model, and together they reach each job once.
            var buttons = AllButtons(model).ToList();
            // A button whose Command key is missing from model.Commands would fail here before the
            // mode check.
            Assert.All(buttons, button => Assert.True(model.Commands.ContainsKey(button.Command)));
            var modes = new PluginModelAnalyzer(model).AnalyzeAvailableStaticCommandModes();
            // Sequence equality after sorting demands exactly the modes 1 to 20 with no gap and no
            // duplicate; for example, two commands sharing mode 5 would give 21 entries and fail.
            Assert.Equal(Enumerable.Range(1, 20), modes.Select(mode => (int)mode).OrderBy(mode => mode));
            Assert.Equal(20, buttons.Count);

            // The ELLELIA jobs carry the editor's executable as command argument (read case-insensitively).
            foreach (var mode in new[] { StaticCommandMode.SimpleAsBimCreateElevation, StaticCommandMode.SimpleAsBimEditElevation })
            {
                // Single fails if no static command has the mode or if two do.
                var command = model.Commands.Values.OfType<StaticCommandModel>().Single(c => c.Mode == mode);
                Assert.EndsWith("Telmelia.BIM.ELLELIA.exe", command.Arguments["elleliaexecutablefile"]);
            }

            // Version(1, 0) has no build part, so the file must give exactly two components;
            // "1.0.0" would parse unequal.
            Assert.Equal(new Version(1, 0), model.BrandingModel.DistributionVersion);
        }

        [Fact]
        public void Captions_FollowTheHostLanguage_ThenFallBackToTheDefault()
        {
            var model = new PluginModelXmlFileReader().ReadFromFile(ShippedDefinition);
            // Index 2 is the "Datei" panel from the layout asserted above.
            var caption = model.UserInterfaceModel.Tabs[0].Panels[2].Caption;

            Assert.True(new TranslationModelReader(new CultureInfo("en-US")).TryGetTranslation(caption, out var english));
            Assert.Equal("File", english);
            // For fr-FR the reader still reports success and falls back to the default caption.
            Assert.True(new TranslationModelReader(new CultureInfo("fr-FR")).TryGetTranslation(caption, out var fallback));
            Assert.Equal("Datei", fallback);
        }

        [Fact]
        public void Definition_WrittenAndReadBack_KeepsItsCommands()
        {
            var model = new PluginModelXmlFileReader().ReadFromFile(ShippedDefinition);
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            try
            {
                new PluginModelXmlFileWriter().WriteToFile(model, file);
                var reread = new PluginModelXmlFileReader().ReadFromFile(file);

                Assert.Equal(model.UpgradeCode, reread.UpgradeCode);
                Assert.Equal(AllButtons(model).Select(b => b.Identifier), AllButtons(reread).Select(b => b.Identifier));
                foreach (var pair in model.Commands)
                {
                    // The cast assumes every shipped command is a static command; any other kind
                    // fails the test with an InvalidCastException.
                    var original = (StaticCommandModel)pair.Value;
                    var copy = Assert.IsType<StaticCommandModel>(reread.Commands[pair.Key]);
                    Assert.Equal(original.Mode, copy.Mode);
                    // Assert.Equal compares the two argument dictionaries entry by entry.
                    Assert.Equal(original.Arguments, copy.Arguments);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void Definition_WithoutWhitespaceBetweenElements_KeepsEveryElement()
        {
            var model = new PluginModelXmlFileReader().ReadFromFile(ShippedDefinition);
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            try
            {
                // DisableFormatting writes the same elements with no whitespace between them, so
                // the reader must give the same model without relying on indentation text.
                System.Xml.Linq.XDocument.Load(ShippedDefinition).Save(file, System.Xml.Linq.SaveOptions.DisableFormatting);
                var compact = new PluginModelXmlFileReader().ReadFromFile(file);

                Assert.Equal(model.UpgradeCode, compact.UpgradeCode);
                Assert.Equal(model.BrandingModel.DistributionVersion, compact.BrandingModel.DistributionVersion);
                Assert.Equal(AllButtons(model).Select(b => b.Caption.DefaultTranslation), AllButtons(compact).Select(b => b.Caption.DefaultTranslation));
                Assert.Equal(model.Commands.Keys, compact.Commands.Keys);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Three malformed inputs: a definition with only a Version, a command whose Mode key is
        /// not a number, and a command with no Guid. ThrowsAny accepts any exception type.
        /// </summary>
        [Theory]
        [InlineData("<Definition><Version>2.2</Version></Definition>")]
        [InlineData("<Definition><Plugin><Commands><Command><Guid>{5E002B9D-BC10-4A2B-A42A-5D701A5A504C}</Guid><StaticCommand><Mode Key=\"x\" /></StaticCommand></Command></Commands></Plugin></Definition>")]
        [InlineData("<Definition><Plugin><Commands><Command><StaticCommand><Mode Key=\"9\" /></StaticCommand></Command></Commands></Plugin></Definition>")]
        public void BrokenDefinitions_AreRefused(string xml)
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.WriteAllText(file, xml);
            try
            {
                Assert.ThrowsAny<Exception>(() => new PluginModelXmlFileReader().ReadFromFile(file));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
