/*
 * Holds an editable copy of the settings dialog's data for WPF binding and turns it back into a
 * result when the dialog is accepted. The constructor copies every value from the incoming data,
 * and the generated observable properties then raise change notifications for the derived
 * read-only text and section-visibility flags through the partial change hooks. The excluded-path
 * and preferred-folder collections are edited in place, so their Has flags are notified by hand
 * after each edit. CreateResult clamps the numbers and renumbers folder priorities from list
 * order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using cydetra.Dedupe.Domain;
using cydetra.Dedupe.App.Resources;

namespace cydetra.Dedupe.App.ViewModels;

public partial class SettingsDialogViewModel : ObservableObject
{
    public SettingsDialogViewModel(SettingsDialogData settings)
    {
        similarityThreshold = settings.SimilarityThreshold;
        maxParallelism = settings.MaxParallelism;
        retentionDays = settings.RetentionDays;
        automaticQuarantineCleanup = settings.AutomaticQuarantineCleanup;
        language = settings.Language;
        quarantinePath = settings.QuarantinePath;
        ActiveQuarantineCount = settings.ActiveQuarantineCount;
        OldQuarantineCount = settings.OldQuarantineCount;
        ExcludedPaths = new ObservableCollection<string>(settings.ExcludedPaths);
        // Sorting by Priority makes list position the rank. CreateResult later rebuilds priorities
        // from that position, so the stored numbers only matter for the initial order.
        PreferredFolders = new ObservableCollection<PreferredFolderRule>(settings.PreferredFolders.OrderBy(x => x.Priority));
        // Categories is initialised before the constructor body runs, so index 0 is the "general"
        // entry here.
        selectedCategory = Categories[0];
    }

    public ObservableCollection<string> ExcludedPaths { get; }
    public ObservableCollection<PreferredFolderRule> PreferredFolders { get; }

    public IReadOnlyDictionary<string, string> Languages => Loc.SupportedLanguages;

    /// <summary>
    /// The keys must match the strings tested by the Is…Selected flags. The order sets both the
    /// display order and the section that opens first.
    /// </summary>
    public IReadOnlyList<SettingsCategory> Categories { get; } = new[]
    {
        new SettingsCategory("general", Loc.T("Settings_CategoryGeneral")),
        new SettingsCategory("detection", Loc.T("Settings_CategoryDetection")),
        new SettingsCategory("preferredFolders", Loc.T("Settings_CategoryPreferredFolders")),
        new SettingsCategory("safety", Loc.T("Settings_CategorySafety"))
    };
    public int ActiveQuarantineCount { get; }
    public int OldQuarantineCount { get; }

    [ObservableProperty]
    private SettingsCategory selectedCategory;

    [ObservableProperty]
    private int similarityThreshold;

    [ObservableProperty]
    private int maxParallelism;

    [ObservableProperty]
    private int retentionDays;

    [ObservableProperty]
    private bool automaticQuarantineCleanup;

    [ObservableProperty]
    private string language;

    [ObservableProperty]
    private string quarantinePath;

    /// <summary>
    /// Exactly one of these is true for a known key. All four are false while SelectedCategory is
    /// null.
    /// </summary>
    public bool IsGeneralSelected => SelectedCategory?.Key == "general";
    public bool IsDetectionSelected => SelectedCategory?.Key == "detection";
    public bool IsPreferredFoldersSelected => SelectedCategory?.Key == "preferredFolders";
    public bool IsSafetySelected => SelectedCategory?.Key == "safety";
    public bool HasExcludedPaths => ExcludedPaths.Count > 0;
    public bool HasPreferredFolders => PreferredFolders.Count > 0;

    /// <summary>
    /// Thresholds up to 4 map to strict, 5 to 14 to balanced, and anything higher to broad. For
    /// example, 10 gives the balanced text and 15 gives broad.
    /// </summary>
    public string SimilarityLevel => SimilarityThreshold switch
    {
        <= 4 => Loc.T("Settings_SimilarityStrict"),
        <= 14 => Loc.T("Settings_SimilarityBalanced"),
        _ => Loc.T("Settings_SimilarityBroad")
    };

    public string SimilarityExample => SimilarityThreshold switch
    {
        <= 4 => Loc.T("Settings_SimilarityStrictHelp"),
        <= 14 => Loc.T("Settings_SimilarityBalancedHelp"),
        _ => Loc.T("Settings_SimilarityBroadHelp")
    };

    public string SimilarityThresholdText => Loc.F("Start_SimilarityThreshold", SimilarityThreshold);

    public string RetentionSummary => Loc.F(
        "Settings_RetentionCurrent",
        ActiveQuarantineCount,
        OldQuarantineCount);

    public string RetentionEffect => AutomaticQuarantineCleanup
        ? Loc.F("Settings_RetentionEffectAutomatic", RetentionDays)
        : Loc.F("Settings_RetentionEffect", RetentionDays);

    /// <summary>
    /// Duplicates are detected ignoring case, so "C:\Temp" is not added when "c:\temp" is present.
    /// </summary>
    public void AddExclusion(string path)
    {
        if (!ExcludedPaths.Contains(path, StringComparer.OrdinalIgnoreCase))
        {
            ExcludedPaths.Add(path);
            OnPropertyChanged(nameof(HasExcludedPaths));
        }
    }

    public void AddPreferredFolder(string path)
    {
        if (!PreferredFolders.Any(x => x.Path.Equals(path, StringComparison.OrdinalIgnoreCase)))
        {
            // The new rule goes to the end with the next rank. With three folders already listed,
            // it gets priority 4.
            PreferredFolders.Add(new PreferredFolderRule(Guid.NewGuid(), path, PreferredFolders.Count + 1, true));
            OnPropertyChanged(nameof(HasPreferredFolders));
        }
    }

    [RelayCommand]
    private void RemoveExclusion(string path)
    {
        ExcludedPaths.Remove(path);
        OnPropertyChanged(nameof(HasExcludedPaths));
    }

    [RelayCommand]
    private void RemovePreferred(PreferredFolderRule rule)
    {
        PreferredFolders.Remove(rule);
        OnPropertyChanged(nameof(HasPreferredFolders));
    }

    [RelayCommand]
    private void ClearPreferredFolders()
    {
        PreferredFolders.Clear();
        OnPropertyChanged(nameof(HasPreferredFolders));
    }

    [RelayCommand]
    private void MovePreferredUp(PreferredFolderRule rule)
    {
        // IndexOf returns -1 for a rule not in the list, so the index > 0 test skips both the top
        // item and unknown rules.
        var index = PreferredFolders.IndexOf(rule);
        if (index > 0)
        {
            // Only the position changes here, and the rule's Priority value is left as it was. The
            // ranks are recomputed in CreateResult.
            PreferredFolders.Move(index, index - 1);
        }
    }

    [RelayCommand]
    private void MovePreferredDown(PreferredFolderRule rule)
    {
        var index = PreferredFolders.IndexOf(rule);
        // The lower bound rejects rules that are not in the list, and the upper bound leaves the
        // last item in place.
        if (index >= 0 && index < PreferredFolders.Count - 1)
        {
            PreferredFolders.Move(index, index + 1);
        }
    }

    /// <summary>
    /// Called by the generated SelectedCategory setter, so every section-visibility binding
    /// re-reads its flag when the selection changes.
    /// </summary>
    partial void OnSelectedCategoryChanged(SettingsCategory value)
    {
        OnPropertyChanged(nameof(IsGeneralSelected));
        OnPropertyChanged(nameof(IsDetectionSelected));
        OnPropertyChanged(nameof(IsPreferredFoldersSelected));
        OnPropertyChanged(nameof(IsSafetySelected));
    }

    /// <summary>
    /// All three texts derive from the threshold, so each needs its own notification to refresh.
    /// </summary>
    partial void OnSimilarityThresholdChanged(int value)
    {
        OnPropertyChanged(nameof(SimilarityLevel));
        OnPropertyChanged(nameof(SimilarityExample));
        OnPropertyChanged(nameof(SimilarityThresholdText));
    }

    partial void OnRetentionDaysChanged(int value) => OnPropertyChanged(nameof(RetentionEffect));

    partial void OnAutomaticQuarantineCleanupChanged(bool value) => OnPropertyChanged(nameof(RetentionEffect));

    /// <summary>
    /// Out-of-range values are pulled into bounds: a threshold of 40 becomes 32, parallelism 0
    /// becomes 1, and retention 5000 becomes 3650. Priorities follow the current order, so after
    /// moving the third folder up it is saved with priority 2.
    /// </summary>
    public SettingsDialogData CreateResult() => new(
        Math.Clamp(SimilarityThreshold, 0, 32),
        Math.Clamp(MaxParallelism, 1, 128),
        Math.Clamp(RetentionDays, 1, 3650),
        AutomaticQuarantineCleanup,
        Language,
        QuarantinePath,
        ExcludedPaths.ToList(),
        PreferredFolders.Select((item, index) => item with { Priority = index + 1 }).ToList(),
        ActiveQuarantineCount,
        OldQuarantineCount);
}
