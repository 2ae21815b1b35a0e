/*
 * Tree node for a suite whose content is loaded on demand. The Load content menu entry, a
 * double-click on the node and the Right arrow key all lead to the public LoadSuiteContent. That
 * method runs only once: it flips _loaded, disables and checks the menu entry, and raises
 * OnLoadSuiteContent so subscribers can do the actual loading. The menu also offers Info, which
 * shows the suite definition's fields, plus Expand and Collapse.
 */
using Telmelia.BIM.ELLELIA.Database;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.SectionViewer.Controller;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Telmelia.BIM.ELLELIA.SectionViewer.Items
{
    public sealed class SuiteSectionViewerItem : TreeViewItem
    {
        /// <summary>
        /// Kept as a field so LoadSuiteContent can disable and check it after the first load.
        /// </summary>
        private readonly MenuItem _loadSuiteContent;
        private bool _loaded;

        public SuiteSectionViewerItem(SuiteDefinition suiteDefinition,
                                      IDataAccessor dataAccessor)
        {
            SuiteDefinition = suiteDefinition ?? throw new ArgumentNullException(nameof(suiteDefinition));

            DataAccessor = dataAccessor ?? throw new ArgumentNullException(nameof(dataAccessor));

            Header = SuiteDefinition.Name;

            ContextMenu = new ContextMenu();

            var info = new MenuItem
            {
                Header = "Info"
            };
            info.Click += ShowInfo;
            ContextMenu.Items.Add(info);

            ContextMenu.Items.Add(new Separator());

            _loadSuiteContent = new MenuItem
            {
                Header = "Load content"
            };
            _loadSuiteContent.Click += LoadSuiteContent;
            MouseDoubleClick += LoadSuiteContent;
            KeyDown += OnKeyDown;
            ContextMenu.Items.Add(_loadSuiteContent);
            ContextMenu.Items.Add(new Separator());
            TreeViewItemController.AddDefaultContextMenu(this);
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // KeyEventArgs derives from RoutedEventArgs, so the key press can go straight into the
            // routed handler, which then marks it handled.
            if (e.IsDown)
            {
                if (e.Key == Key.Right)
                {
                    LoadSuiteContent(sender, e);
                }
            }
        }

        public SuiteDefinition SuiteDefinition { get; }

        public IDataAccessor DataAccessor { get; }

        public event Action<SuiteSectionViewerItem>? OnLoadSuiteContent;

        private void LoadSuiteContent(object sender, RoutedEventArgs routedEventArgs)
        {
            if (_loaded == true)
            {
                return;
            }

            // Marking the event handled, but only while content is still unloaded, stops handlers
            // further along the route from also reacting to this click, double-click or key press.
            routedEventArgs.Handled = true;

            LoadSuiteContent();
        }

        public void LoadSuiteContent()
        {
            if (_loaded == true)
            {
                return;
            }

            _loadSuiteContent.IsEnabled = false;
            _loadSuiteContent.IsChecked = true;
            // The flag is set before the event is raised, so a subscriber that calls
            // LoadSuiteContent again returns at once. With no subscriber, the node still counts as
            // loaded and cannot be loaded again.
            _loaded = true;

            OnLoadSuiteContent?.Invoke(this);
        }

        private void ShowInfo(object sender, RoutedEventArgs e)
        {
            // A null Series prints as an empty value, and so does a Material value that has no
            // name in LogiKalMaterialType.
            _ = MessageBox.Show("Info:" + Environment.NewLine
                                + Environment.NewLine
                                + "Name: " + SuiteDefinition.Name + Environment.NewLine
                                + "Series Key: " + SuiteDefinition.Series?.ToString() + Environment.NewLine
                                + "Series Alias: " + SuiteDefinition.SeriesAlias + Environment.NewLine
                                + "IsCurtainWall: " + SuiteDefinition.IsCurtainWall + Environment.NewLine
                                + "Material: " + Enum.GetName(typeof(Shared.LogiKal.LogiKalMaterialType), SuiteDefinition.Material) + Environment.NewLine
                                + "Loaded: " + _loaded + Environment.NewLine,
                                string.Empty
            );
        }
    }
}
