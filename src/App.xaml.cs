/*
 * Starts the app: shows the settings dialog with default values and, when the dialog was closed
 * through its quarantine button, creates the saved quarantine folder if it is missing and opens it
 * in the shell. The app then ends.
 */
using System.Diagnostics;
using System.IO;
using System.Windows;
using cydetra.Dedupe.App.ViewModels;

namespace cydetra.Dedupe.App;

public partial class App : Application
{
    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);
        var quarantinePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Dedupe", "Quarantine");
        var dialog = new SettingsDialog(new SettingsDialogData(10, 4, 30, false, "en", quarantinePath, [], [], 0, 0));
        dialog.ShowDialog();
        if (dialog.OpenQuarantineAfterSave && dialog.Result is { } result)
        {
            Directory.CreateDirectory(result.QuarantinePath);
            Process.Start(new ProcessStartInfo(result.QuarantinePath) { UseShellExecute = true });
        }

        Shutdown();
    }
}
