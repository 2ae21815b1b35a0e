using System;
using System.IO;
using Telmelia.BIM.Revit.Core.Environment;
using Telmelia.BIM.Revit.Core.Environment.Settings;
using Telmelia.BIM.Revit.Core.Localization;
using Telmelia.BIM.Revit.Dialogs.Settings.ViewModels;
using Xunit;

namespace Telmelia.BIM.Revit.Dialogs.Tests
{
    /// <summary>
    /// The settings dialog's sections (005) on the plug-in's EnvironmentSettings (004), as the settings job
    /// uses them: it hands the dialog a clone and applies it to the live settings only when the user confirms.
    /// The dialog's root view model and buttons hold WPF types, which do not load under Mono; the sections do not.
    /// </summary>
    public sealed class SettingsViewModelTests
    {
        private static readonly EnvironmentInformation Information =
            new EnvironmentInformation(new Version(1, 0), "LogiKal", "Distributor", "https://127.0.0.1/", "https://127.0.0.1/help");

        public SettingsViewModelTests()
        {
            // The plug-in ships its translations in ".translations" beside its assemblies; with none there,
            // every text stays the German source text.
            Directory.CreateDirectory(Path.Combine(
                Path.GetDirectoryName(typeof(TranslationSingleton).Assembly.Location)!, ".translations"));
            TranslationSingleton.Setup();
        }

        [Fact]
        public void Sections_EditTheClone_AndTheLiveSettingsOnlyChangeWhenTheCloneIsApplied()
        {
            var live = new EnvironmentSettings();
            var clone = (EnvironmentSettings)live.Clone();

            new ApiSettingsViewModel(clone, Information).ApiPath = "/opt/logikal";
            new SynchronizationSettingsViewModel(clone, Information).ZeroInstanceElementsToAlternative = true;
            new FamilyHistorySettingsViewModel(clone, Information).RemoveDeprecatedFamilies = false;
            new PinSettingsViewModel(clone).PinElements = !live.PinElements;
            new PlacementSettingsViewModel(clone).UseMatchPlacement = true;
            new SillHeightSettingsViewModel(clone).SillHeightDoorsViewModel.InputValue = "20";
            new ModelGenerationSettingsViewModel(clone).ImportModelType = ImportModelType.DirectShape;
            new InsertionSymbolSettingsViewModel(clone).InsertionSymbolShow3D = !live.ShowInsertionSymbol3D;
            new CalloutSettingsViewModel(clone).ShowSplitGlazing = !live.ShowDraftSplitGlazing;
            new FloorPlanSettingsViewModel(clone).WindowOpeningAngleViewModel.InputValue = "45";
            new DetailLevelSettingsViewModel(clone).UseDetailed2DSection = !live.UseModelSection;
            new EmergencySymbolSettingsViewModel(clone).EmergencySymbol = EmergencySymbol.EmergencySymbols;

            var defaults = new EnvironmentSettings();
            Assert.Equal(defaults.ApiPath, live.ApiPath);
            Assert.Equal(defaults.SillHeightDoors, live.SillHeightDoors);
            Assert.Equal(defaults.ImportModelType, live.ImportModelType);
            Assert.Equal(defaults.EmergencySymbol, live.EmergencySymbol);

            // Apply: the job copies the edited clone onto the live settings.
            live.ApplyFrom(clone);
            Assert.Equal("/opt/logikal", live.ApiPath);
            Assert.True(live.ZeroInstanceElementsToAlternative);
            Assert.False(live.RemoveDeprecatedFamilies);
            Assert.Equal(!defaults.PinElements, live.PinElements);
            Assert.True(live.UseMatchPlacement);
            Assert.Equal(20, live.SillHeightDoors);
            Assert.Equal(ImportModelType.DirectShape, live.ImportModelType);
            Assert.Equal(!defaults.ShowInsertionSymbol3D, live.ShowInsertionSymbol3D);
            Assert.Equal(!defaults.ShowDraftSplitGlazing, live.ShowDraftSplitGlazing);
            Assert.Equal(45, live.WindowOpeningAngleInDegree);
            Assert.Equal(!defaults.UseModelSection, live.UseModelSection);
            Assert.Equal(EmergencySymbol.EmergencySymbols, live.EmergencySymbol);
        }

        [Theory]
        [InlineData("100001")] // above the sill height maximum
        [InlineData("-5")]     // below the minimum
        [InlineData("12.5")]   // not a whole number
        public void SillHeight_RejectsInputOutsideWholeNumbersInRange(string input)
        {
            var settings = new EnvironmentSettings { SillHeightWindows = 915 };
            var viewModel = new SillHeightSettingsViewModel(settings);

            viewModel.SillHeightWindowsViewModel.InputValue = input;

            Assert.Equal("915", viewModel.SillHeightWindowsViewModel.InputValue);
            Assert.Equal(915, settings.SillHeightWindows);
        }

        [Fact]
        public void IntegerInput_TakesTrimmedNumbers_AndKeepsPartialInputWithoutTouchingTheSetting()
        {
            var settings = new EnvironmentSettings { DoorOpeningAngleInDegree = 90 };
            var viewModel = new FloorPlanSettingsViewModel(settings);

            // A lone sign or an empty box is kept while typing, but writes nothing.
            viewModel.DoorOpeningAngleViewModel.InputValue = "-";
            Assert.Equal("-", viewModel.DoorOpeningAngleViewModel.InputValue);
            viewModel.DoorOpeningAngleViewModel.InputValue = "";
            Assert.Equal(90, settings.DoorOpeningAngleInDegree);

            viewModel.DoorOpeningAngleViewModel.InputValue = " 180 ";
            Assert.Equal("180", viewModel.DoorOpeningAngleViewModel.InputValue);
            Assert.Equal(180, settings.DoorOpeningAngleInDegree);

            // 180 degrees is the largest opening angle.
            viewModel.DoorOpeningAngleViewModel.InputValue = "181";
            Assert.Equal(180, settings.DoorOpeningAngleInDegree);
        }
    }
}
