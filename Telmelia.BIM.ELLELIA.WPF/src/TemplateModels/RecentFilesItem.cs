/*
 * Entry in a recent-files list that holds a file name and a path, both non-null, plus a command
 * for opening the file.
 */
using System;
using Telmelia.BIM.Shared.MVVM;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.TemplateModels
{
    public sealed class RecentFilesItem
    {
        public string FileName { get; }

        public string FilePath { get; }

        /// <summary>
        /// Each item has its own command instance.
        /// </summary>
        public RelayCommand OpenCommand { get; } = new RelayCommand();

        public RecentFilesItem(string fileName, string filePath)
        {
            FileName = fileName ?? throw new ArgumentNullException(nameof(fileName));
            FilePath = filePath ?? throw new ArgumentNullException(nameof(filePath));
        }
    }
}
