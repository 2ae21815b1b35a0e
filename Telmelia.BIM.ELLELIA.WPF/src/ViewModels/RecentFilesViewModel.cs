/*
 * Turns a list of file paths into recent-file entries shown by file name, each with an open
 * command. Opening first checks that the file still exists. If it does, OnSelectedFileEntry is
 * raised with the full path; if not, an import error message names that path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels
{
    public sealed class RecentFilesViewModel : NotifyingObject
    {
        public event EventHandler<string> OnSelectedFileEntry;

        public void AddRecentFilesFrom(IReadOnlyList<string> fileEntries)
        {
            if (fileEntries == null)
            {
                throw new ArgumentNullException(nameof(fileEntries));
            }

            var models = new List<RecentFilesItem>();

            foreach (var fileEntry in fileEntries)
            {
                var model = new RecentFilesItem(Path.GetFileName(fileEntry), fileEntry);
                models.Add(model);

                // Each handler keeps its own fileEntry, so every entry opens the path it was built
                // from.
                model.OpenCommand.OnExecute += (sender, args) =>
                {
                    if (File.Exists(fileEntry))
                    {
                        OnSelectedFileEntry?.Invoke(this, fileEntry);
                        return;
                    }

                    CustomMessageBox.ShowImportErrorMessage(fileEntry);
                };
            }

            // The entries are added in one batch after all their commands are wired.
            RecentFiles.AddRange(models, true);
        }

        public ObservableCollectionRange<RecentFilesItem> RecentFiles { get; } = new ObservableCollectionRange<RecentFilesItem>();
    }
}
