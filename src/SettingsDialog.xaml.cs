/*
 * Code-behind for a modal settings dialog. Each Add or Set button opens a single-folder picker
 * and, unless the user cancels, passes the chosen path to the view model in DataContext. Both save
 * buttons copy the view model's state into Result and then close the dialog. The quarantine button
 * also sets OpenQuarantineAfterSave so the caller can act on it after closing.
 */
using System.Windows;
using net.melvavan.UI.Desktop.Controls;
using cydetra.Dedupe.App.ViewModels;

namespace cydetra.Dedupe.App;

public partial class SettingsDialog : CydetraDlgWindow
{
    /// <summary>
    /// The cast assumes DataContext still holds the view model set in the constructor; if
    /// DataContext is replaced, every handler here throws.
    /// </summary>
    private SettingsDialogViewModel ViewModel => (SettingsDialogViewModel)DataContext;
    public SettingsDialogData? Result { get; private set; }
    public bool OpenQuarantineAfterSave { get; private set; }

    public SettingsDialog(SettingsDialogData settings)
    {
        InitializeComponent();
        DataContext = new SettingsDialogViewModel(settings);
    }

    private static string? PickFolder()
    {
        var dialog = new Microsoft.Win32.OpenFolderDialog { Multiselect = false };
        return dialog.ShowDialog() == true
            ? dialog.FolderName
            : null;
    }

    private void AddExclusion_Click(object sender, RoutedEventArgs e)
    {
        var selectedFolder = PickFolder();
        if (selectedFolder is not null)
        {
            ViewModel.AddExclusion(selectedFolder);
        }
    }

    private void AddPreferred_Click(object sender, RoutedEventArgs e)
    {
        var selectedFolder = PickFolder();
        if (selectedFolder is not null)
        {
            ViewModel.AddPreferredFolder(selectedFolder);
        }
    }

    private void SetQuarantinePath_Click(object sender, RoutedEventArgs e)
    {
        var selectedFolder = PickFolder();
        if (selectedFolder is not null)
        {
            ViewModel.QuarantinePath = selectedFolder;
        }
    }

    private void Save_Click(object sender, RoutedEventArgs e)
    {
        Result = ViewModel.CreateResult();
        // Setting DialogResult closes the window, so Result must already be set when the caller's
        // ShowDialog returns.
        DialogResult = true;
    }

    private void OpenQuarantine_Click(object sender, RoutedEventArgs e)
    {
        Result = ViewModel.CreateResult();
        OpenQuarantineAfterSave = true;
        DialogResult = true;
    }
}
