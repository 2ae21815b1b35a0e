/*
 * Runs an update dialog. The constructor validates its inputs and binds four commands. Download
 * retries a download attempt until it succeeds or the user declines to retry. Install launches the
 * updater named in the stored download response. Observable properties push progress, colors,
 * visibility and a status text to the view. DialogResult closes the dialog: false on cancel or
 * install, true on skip, with Skipped marking the skip case.
 */
using Telmelia.BIM.ELLELIA.Account;
using Telmelia.BIM.ELLELIA.Account.BimUpdateService;
using Telmelia.BIM.ELLELIA.Account.ServiceModel;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Shared.MVVM;
using Telmelia.Framework.Translation;
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels.Account;

public sealed class UpdateViewModel : NotifyingObject
{
  private readonly ServiceConnectionErrorHandler _serviceConnectionErrorHandler;
  private readonly static System.Drawing.Color RedErrorColor = System.Drawing.Color.Red;
  /// <summary>
  /// This is the initial ProgressBarColor. ResetProgressbar restores it before every attempt,
  /// undoing the red set by a failed attempt.
  /// </summary>
  private readonly static System.Drawing.Color BlueLoadingColor = System.Drawing.Color.FromArgb(1, 115, 199);
  private readonly static System.Drawing.Color GreenSuccessColor = System.Drawing.Color.Green;
  /// <summary>
  /// The temp folder is both the download destination and the working directory of the launched
  /// installer.
  /// </summary>
  private readonly string _updaterDestinationFolder = Path.GetTempPath();
  /// <summary>
  /// This is null until a download completes and is replaced on each attempt. ExecuteInstall reads
  /// its file name and arguments.
  /// </summary>
  private DownloadUpdateResponse _downloadUpdateResponse;

  public ObservableObject<string> CurrentVersion { get; } = new ObservableObject<string>(string.Empty);

  public ObservableObject<string> AvailableVersion { get; } = new ObservableObject<string>(string.Empty);

  public ObservableObject<int> DownloadProgress { get; } = new ObservableObject<int>(0);

  public ObservableObject<bool> IsDownloadInactive { get; } = new ObservableObject<bool>(true);

  public ObservableObject<bool> IsProgressBarVisible { get; } = new ObservableObject<bool>(false);

  public ObservableObject<bool> IsInstallable { get; } = new ObservableObject<bool>(false);

  public ObservableObject<string> ResponseText { get; } = new ObservableObject<string>(string.Empty);

  public ObservableObject<bool> IsResponseTextVisible { get; } = new ObservableObject<bool>(false);

  public ObservableObject<System.Drawing.Color> ResponseTextColor { get; } = new ObservableObject<System.Drawing.Color>(System.Drawing.Color.White);

  public ObservableObject<System.Drawing.Color> ProgressBarColor { get; } = new ObservableObject<System.Drawing.Color>(BlueLoadingColor);

  public ObservableObject<bool?> DialogResult { get; } = new ObservableObject<bool?>();

  public UpdateViewModel(
    ServiceConnectionErrorHandler serviceConnectionErrorHandler,
    UpdateServiceBridge updateServiceBridge,
    Version currentVersion,
    Version availableVersion,
    string manufacturerUrl)
  {
    // The version checks come first, so a null version fails before any field is assigned.
    if (currentVersion == null)
      throw new ArgumentNullException(nameof (currentVersion));
    if (availableVersion == null)
      throw new ArgumentNullException(nameof (availableVersion));
    if (string.IsNullOrEmpty(manufacturerUrl))
      throw new ArgumentException("Value cannot be null or empty.", nameof (manufacturerUrl));
    this._serviceConnectionErrorHandler = serviceConnectionErrorHandler ?? throw new ArgumentNullException(nameof (serviceConnectionErrorHandler));
    this.UpdateServiceBridge = updateServiceBridge ?? throw new ArgumentNullException(nameof (updateServiceBridge));
    this.CurrentVersion.Value = currentVersion.ToString();
    this.AvailableVersion.Value = availableVersion.ToString();
    this.ManufacturerUrl = manufacturerUrl;
    this.Download = new RelayCommand(this.StartDownload);
    this.Install = new RelayCommand(this.ExecuteInstall);
    this.Cancel = new RelayCommand(this.ExecuteCancel);
    this.Skip = new RelayCommand(this.ExecuteSkip);
    // The initializer already set this to false, so this assignment changes nothing.
    this.IsProgressBarVisible.Value = false;
  }

  /// <summary>
  /// The handler is async void because RelayCommand calls it as an event-style handler. Each pass
  /// resets the bar, then awaits one attempt. For example, a first attempt fails, the user chooses
  /// retry and the dialog returns true. The bar then drops to 0 and turns blue again, and a second
  /// attempt starts.
  /// </summary>
  private async void StartDownload(object sender, EventArgs e)
  {
    while (true)
    {
      this.ResetProgressbar();
      (bool success, string errorMessage) = await this.ExecuteDownload();
      if (success)
        break;
      // The log gets a prefixed untranslated message. The dialog shows the raw error under a
      // translated title.
      string error = "Error downloading update: " + errorMessage;
      LoggerSingleton.Instance.AddMessage(error);
      string dialogErrorMessage = GlobalTranslation.Instance.Tx("Fehler beim Download des Updates");
      if (!CustomMessageBox.ShowRetryChoice(errorMessage, dialogErrorMessage, false))
        break;
    }
  }

  public RelayCommand Download { get; }

  public RelayCommand Install { get; }

  public RelayCommand Cancel { get; }

  public RelayCommand Skip { get; }

  public string UpdateText => GlobalTranslation.Instance.Tx("Aktualisieren");

  public string CurrentVersionText => GlobalTranslation.Instance.Tx("Aktuelle Version:");

  public string AvailableVersionText => GlobalTranslation.Instance.Tx("Verfügbare Version:");

  public string DownloadButtonText => GlobalTranslation.Instance.Tx("Download");

  public string CancelButtonText => GlobalTranslation.Instance.Tx("Abbrechen");

  public string InstallButtonText => GlobalTranslation.Instance.Tx("Installieren");

  public string SkipButtonText => GlobalTranslation.Instance.Tx("Überspringen");

  public string UpdateInfoText => GlobalTranslation.Instance.Tx("Eine neuere Programmversion ist verfügbar. Laden Sie das Programm herunter, um ein Update durchzufüren.");

  public UpdateServiceBridge UpdateServiceBridge { get; }

  public string ManufacturerUrl { get; }

  public bool Skipped { get; private set; }

  /// <summary>
  /// One attempt disables the download button and shows the bar. It opens a service client and
  /// downloads into the temp folder while reporting progress. It then updates the UI from the
  /// response and cleans up the server-side update directory. Failures come back as (false,
  /// message) only when ServiceErrorMessageFactory can resolve them.
  /// </summary>
  private async Task<(bool success, string errorMessage)> ExecuteDownload()
  {
    this.IsDownloadInactive.Value = false;
    this.IsProgressBarVisible.Value = true;
    try
    {
      using (ServiceClient serviceClient = this.UpdateServiceBridge.CreateServiceClient())
      {
        this._downloadUpdateResponse = await this.UpdateServiceBridge.DownloadUpdateAsync(serviceClient, this._updaterDestinationFolder, this.OnDownloadProgressNotify);
        // A non-null Stream is the sole test for whether the update can be installed.
        this.IsInstallable.Value = this._downloadUpdateResponse.Stream != null;
        if (this.IsInstallable.Value)
          this.SetResponseText(GlobalTranslation.Instance.Tx("Die Anwendung wird beim Installieren geschlossen."), GreenSuccessColor);
        if (this._downloadUpdateResponse.ResponseMessage != null)
          CustomMessageBox.Show(this._downloadUpdateResponse.ResponseMessage.TranslatedContent, this._downloadUpdateResponse.ResponseMessage.TranslatedSubject, false);
        // The status text is shown even when nothing is installable, keeping whatever text it
        // already held.
        this.IsResponseTextVisible.Value = true;
        string directoryName = this._downloadUpdateResponse.UpdateDirectoryName;
        // Because of ConfigureAwait(false), the steps after this await are not forced back onto
        // the captured context. That includes re-enabling the download button.
        await this.UpdateServiceBridge.CleanUpAsync(serviceClient, directoryName).ConfigureAwait(false);
      }
    }
    catch (Exception ex)
    {
      // Communication failures flag the shared error handler before the message is resolved, even
      // when the exception is later rethrown.
      if (ex is CommunicationException)
        this._serviceConnectionErrorHandler.SetError(ServiceConnectionErrorType.UpdateError, true);
      string errorMessage;
      // Exceptions the factory cannot map are rethrown unchanged, keeping their stack. They are
      // neither logged nor given a red bar here.
      if (!ServiceErrorMessageFactory.TryResolve(ex, out errorMessage))
        throw;
      LoggerSingleton.Instance.AddException(ex);
      this.ProgressBarColor.Value = RedErrorColor;
      return (false, errorMessage);
    }
    this.IsDownloadInactive.Value = true;
    return (true, string.Empty);
  }

  private void SetResponseText(string responseText, System.Drawing.Color responseColor)
  {
    this.ResponseText.Value = responseText;
    this.ResponseTextColor.Value = responseColor;
  }

  private void ResetProgressbar()
  {
    // Going through the progress callback applies the same rounding path, leaving the value at 0.
    this.OnDownloadProgressNotify(0.0);
    this.ProgressBarColor.Value = BlueLoadingColor;
  }

  private void ExecuteInstall(object parameter, EventArgs arguments)
  {
    // UseShellExecute lets the operating system shell resolve the file name from the stored
    // response. The file name is taken relative to the temp folder.
    new Process()
    {
      StartInfo = {
        WorkingDirectory = this._updaterDestinationFolder,
        FileName = this._downloadUpdateResponse.ProcessStartInfoFileName,
        Arguments = this._downloadUpdateResponse.ProcessStartInfoArguments,
        UseShellExecute = true
      }
    }.Start();
    // Install closes the dialog with false, the same as Cancel, and Skipped stays false.
    this.DialogResult.Value = false;
  }

  private void ExecuteCancel(object parameter, EventArgs arguments) => this.DialogResult.Value = false;

  private void ExecuteSkip(object parameter, EventArgs arguments)
  {
    this.Skipped = true;
    // Skip is the only command that closes the dialog with true.
    this.DialogResult.Value = true;
  }

  /// <summary>
  /// Math.Round with zero digits uses round-half-to-even: 42.6 becomes 43, 42.5 becomes 42 and 43.5
  /// becomes 44.
  /// </summary>
  private void OnDownloadProgressNotify(double progress) => this.DownloadProgress.Value = (int) Math.Round(progress, 0);
}
