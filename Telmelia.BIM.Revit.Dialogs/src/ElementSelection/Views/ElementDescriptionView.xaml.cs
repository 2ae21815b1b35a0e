/*
 * Code-behind for the element description panel. The expand-all and collapse-all handlers walk
 * each item in ParameterDescriptionGroupsContainer, get its generated container and set IsExpanded
 * on every Expander found beneath it.
 */
using System.Windows;
using System.Windows.Controls;
using Telmelia.BIM.Shared.Windows.MVVM.Extensions;

namespace Telmelia.BIM.Revit.Dialogs.ElementSelection.Views
{
    public partial class ElementDescriptionView
    {
        public ElementDescriptionView()
        {
            InitializeComponent();
        }

        private void OnExpandParameterDescriptionGroups(object sender, RoutedEventArgs e)
        {
            SetExpander(true);
        }

        private void OnCollapseParameterDescriptionGroups(object sender, RoutedEventArgs e)
        {
            SetExpander(false);
        }

        /// <summary>
        /// This sets every nested Expander in each container, not just the first one.
        /// </summary>
        private void SetExpander(bool isExpanded)
        {
            foreach (var item in ParameterDescriptionGroupsContainer.Items)
            {
                foreach (var expander in ParameterDescriptionGroupsContainer.ItemContainerGenerator.ContainerFromItem(item)
                             .GetChildrenOfType<Expander>())
                {
                    expander.IsExpanded = isExpanded;
                }
            }
        }
    }
}
