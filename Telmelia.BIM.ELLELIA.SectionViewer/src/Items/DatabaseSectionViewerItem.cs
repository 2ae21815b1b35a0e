/*
 * Tree node for one database container, with the container's relative file name as its header. Its
 * context menu offers Info, Open File, Show File and the shared Expand and Collapse entries. Open
 * File and Show File both check that the absolute path exists and then start explorer.exe through
 * the shell. Open File passes the quoted path, while Show File uses the /select switch so the file
 * is highlighted in its folder. Info lists the container's identifier and path properties in a
 * message box.
 */
using Telmelia.BIM.ELLELIA.Database;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace Telmelia.BIM.ELLELIA.SectionViewer.Items
{
    public sealed class DatabaseSectionViewerItem : TreeViewItem
    {
        public DataAccessorContainer DataAccessorContainer { get; }

        public DatabaseSectionViewerItem(DataAccessorContainer dataAccessorContainer)
        {
            DataAccessorContainer = dataAccessorContainer ?? throw new ArgumentNullException(nameof(dataAccessorContainer));

            // The menu must exist before AddDefaultContextMenu runs, because that method throws on
            // a null ContextMenu. Adding the default entries last puts Expand and Collapse after
            // the second separator.
            ContextMenu = new ContextMenu();

            var info = new MenuItem
            {
                Header = "Info"
            };
            info.Click += ShowInfo;
            ContextMenu.Items.Add(info);

            ContextMenu.Items.Add(new Separator());

            var openFile = new MenuItem
            {
                Header = "Open File"
            };
            openFile.Click += OpenFile;
            ContextMenu.Items.Add(openFile);

            var showFile = new MenuItem
            {
                Header = "Show File"
            };
            showFile.Click += ShowFile;
            ContextMenu.Items.Add(showFile);

            ContextMenu.Items.Add(new Separator());
            Controller.TreeViewItemController.AddDefaultContextMenu(this);

            Header = DataAccessorContainer.DatabaseFilenameRelative;
        }

        private void OpenFile(object sender, RoutedEventArgs e)
        {
            // If the file is missing, the click does nothing and the user gets no message.
            if (!File.Exists(DataAccessorContainer.DatabaseFilenameAbsolute))
            {
                return;
            }

            // The quotes keep a path containing spaces as one argument, and the returned Process
            // is discarded.
            _ = StartExplorer("\"" + DataAccessorContainer.DatabaseFilenameAbsolute + "\"");
        }

        private void ShowFile(object sender, RoutedEventArgs e)
        {
            if (!File.Exists(DataAccessorContainer.DatabaseFilenameAbsolute))
            {
                return;
            }

            _ = StartExplorer("/select, \"" + DataAccessorContainer.DatabaseFilenameAbsolute + "\"");
        }

        private static Process StartExplorer(string arguments)
        {
            return Process.Start(new ProcessStartInfo("explorer.exe")
            {
                Arguments = arguments,
                UseShellExecute = true
            });
        }

        private void ShowInfo(object sender, RoutedEventArgs e)
        {
            // Each property is on its own line after a blank line, and the message box caption is
            // left empty.
            _ = MessageBox.Show("Info:" + Environment.NewLine
                                + Environment.NewLine
                                + "UniqueIdentifier: " + DataAccessorContainer.UniqueIdentifier.ToString("B") + Environment.NewLine
                                + "DatabaseRootDirectory: " + DataAccessorContainer.DatabaseRootDirectory + Environment.NewLine
                                + "DatabaseFilename: " + DataAccessorContainer.DatabaseFilename + Environment.NewLine
                                + "DatabaseFilenameAbsolute: " + DataAccessorContainer.DatabaseFilenameAbsolute + Environment.NewLine
                                + "DatabaseFilenameRelative: " + DataAccessorContainer.DatabaseFilenameRelative + Environment.NewLine,
                                string.Empty
            );
        }
    }
}
