/*
 * Drives the system selection window and turns what the user picked into a
 * SystemSelectionDialogResult. Both public methods first rebuild the parameter groups and their
 * suite definitions from every data accessor container, then show the window modally. They return
 * false with a null result when the window is cancelled or ends on an unknown selection view.
 * TrySelectSuite opens directly on the suites of the group with a matching name and falls back to
 * group selection when none matches.
 */
using Telmelia.BIM.Shared.Windows.MVVM;
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Models;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Views;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telmelia.BIM.ELLELIA.WPF.SystemSelector
{
    public sealed class SystemSelection
    {
        private readonly StartupInformations _startupInformations;

        public SystemSelection(StartupInformations startupInformations)
        {
            _startupInformations = startupInformations ?? throw new ArgumentNullException(nameof(startupInformations));
        }

        /// <summary>
        /// The name match is exact and case-sensitive, while groups are merged ignoring case, so a
        /// name that differs only in case falls back to group selection.
        /// </summary>
        public bool TrySelectSuite(DataAccessorContainerItem<Database.Model.ParameterGroup> group, out SystemSelectionDialogResult systemSelectionDialogResult)
        {
            if (group == null)
            {
                throw new ArgumentNullException(nameof(group));
            }
            systemSelectionDialogResult = null;
            var systemContainers = CreateSuiteDefinitionSelectionModels();
            var selectedModel = systemContainers.FirstOrDefault(model => model.Name.Equals(group.Item.Name, StringComparison.InvariantCulture));
            if (selectedModel == null)
            {
                // The fallback always shows the file handler.
                return TrySelectGroup(out systemSelectionDialogResult, true);
            }
            var suiteSelectionModel = new SuiteSelectionModel(selectedModel.SuiteDefinitionSelectionModels, _startupInformations);
            var groupSelectionModel = new GroupSelectionModel(systemContainers, _startupInformations);
            using (var viewModel = SystemSelectionWindowViewModel.CreateSuiteSelection(suiteSelectionModel, groupSelectionModel))
            {
                SystemSelectionDialogResult dialogResult;
                systemSelectionDialogResult = dialogResult = ShowSystemSelectionWindowView(viewModel);
                return dialogResult != null;
            }
        }

        public bool TrySelectGroup(out SystemSelectionDialogResult systemSelectionDialogResult, bool isFileHandlerVisible)
        {
            systemSelectionDialogResult = null;
            var systemContainers = CreateSuiteDefinitionSelectionModels();
            var groupSelectionModel = new GroupSelectionModel(systemContainers, _startupInformations, isFileHandlerVisible);
            using (var viewModel = SystemSelectionWindowViewModel.CreateGroupSuiteSelection(groupSelectionModel))
            {
                SystemSelectionDialogResult dialogResult;
                systemSelectionDialogResult = dialogResult = ShowSystemSelectionWindowView(viewModel);
                return dialogResult != null;
            }
        }

        /// <summary>
        /// Returns null when the window is not confirmed; otherwise the selection view the window
        /// ended on decides the result type.
        /// </summary>
        private SystemSelectionDialogResult ShowSystemSelectionWindowView(SystemSelectionWindowViewModel systemSelection)
        {
            if (!ViewFactory.Show<SystemSelectionWindowView>(systemSelection, false))
            {
                return null;
            }
            return EvaluateSystemSelectionDialog(systemSelection);
        }

        /// <summary>
        /// A group view means a file was chosen. The suite and lift-and-slide views cast their
        /// selected item's content, so those items must hold a SuiteDefinitionSelectionModel or a
        /// LiftAndSlideType. Any other view gives null, which callers treat as cancelled.
        /// </summary>
        private SystemSelectionDialogResult EvaluateSystemSelectionDialog(SystemSelectionWindowViewModel systemSelectionWindowViewModel)
        {
            switch (systemSelectionWindowViewModel.SelectionViewModel)
            {
                case GroupSelectionViewModel groupSelectionViewModel:
                    {
                        return new SystemSelectionSelectedFile(groupSelectionViewModel.SelectedFileEntry);
                    }
                case SuiteSelectionViewModel suiteSelectionViewModel:
                    {
                        // The system container is built from the chosen suite definition only
                        // here, after the window is confirmed.
                        var selectedSuite = ((SuiteDefinitionSelectionModel)suiteSelectionViewModel.SelectedItem.Content).CreateSystemContainer();
                        return new SystemSelectionSelectedSuite(selectedSuite);
                    }
                case LiftAndSlideSelectionViewModel liftAndSlideSelectionViewModel:
                    {
                        var selectedType = (LiftAndSlideType)liftAndSlideSelectionViewModel.SelectedItem.Content;
                        return new SystemSelectionSelectedLiftAndSlide(liftAndSlideSelectionViewModel.Model.SystemContainer, selectedType);
                    }
                default:
                    {
                        return null;
                    }
            }
        }

        /// <summary>
        /// Groups are keyed by name ignoring case, so groups with the same name in several
        /// containers merge into one entry shown with the first spelling seen. Containers are read
        /// newest timestamp first, so their groups lead the order and their suites come first in
        /// each group. Every group gets an entry even if no suite matches it.
        /// </summary>
        private IReadOnlyList<SuiteDefinitionSelectionItem> CreateSuiteDefinitionSelectionModels()
        {
            var systemContainers = new Dictionary<string, List<SuiteDefinitionSelectionModel>>(StringComparer.InvariantCultureIgnoreCase);
            var systemContainerNames = new List<string>();

            foreach (var dataAccessorContainer in _startupInformations.DataAccessorContainerGroup.DataAccessorContainers.Values.OrderByDescending(container => container.Timestamp))
            {
                // Materialized once per container because it is walked again for each suite
                // definition.
                var groups = dataAccessorContainer.DataAccessor.GetGroups().ToList();
                foreach (var suiteDefinition in dataAccessorContainer.DataAccessor.GetSuiteDefinitions())
                {
                    var licenseMode = suiteDefinition.License;
                    // For example, Protected together with Public is never marked protected, and a
                    // Licensed login sees no protected suites at all.
                    var isProtected = (licenseMode.HasFlag(LicenseMode.Protected) && !licenseMode.HasFlag(LicenseMode.Public))
                                         && (_startupInformations.LoginData.LicensingType != LicensingType.Licensed);
                    foreach (var group in groups)
                    {
                        if (!systemContainers.TryGetValue(group.Name, out var systemContainerList))
                        {
                            systemContainerList = new List<SuiteDefinitionSelectionModel>();
                            systemContainers.Add(group.Name, systemContainerList);
                            systemContainerNames.Add(group.Name);
                        }
                        // Ids are compared within one container, while names merge groups across
                        // containers.
                        if (suiteDefinition.FilterGroups.Contains(group.Id))
                        {
                            var suiteDefinitionModel = new DataAccessorContainerItem<SuiteDefinition>(dataAccessorContainer, suiteDefinition);
                            var parameterGroupModel = new DataAccessorContainerItem<Database.Model.ParameterGroup>(dataAccessorContainer, group);
                            var systemContainerKey = new SuiteDefinitionSelectionModel(suiteDefinitionModel, parameterGroupModel, isProtected);
                            systemContainerList.Add(systemContainerKey);
                        }
                    }
                }
            }
            // Order follows first appearance, kept in the name list because the dictionary
            // guarantees no order.
            return systemContainerNames.Select(name => new SuiteDefinitionSelectionItem(name, systemContainers[name])).ToList();
        }
    }
}
