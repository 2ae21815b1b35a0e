/*
 * Abstract contract for file export settings: export to a named file, build a dialog filter,
 * supply a default extension.
 */
using Telmelia.BIM.Shared.MVVM;
using Drawing = System.Drawing;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;

public abstract class FileExportSettingsViewModel : NotifyingObject
{
    protected FileExportSettingsViewModel() {}

    public abstract void Export(string fileName);

    public abstract string CreateFilter(string recommendedName);

    public abstract string DefaultExt { get; }
}
