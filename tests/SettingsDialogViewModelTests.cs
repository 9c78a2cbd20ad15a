/*
 * Drives SettingsDialogViewModel as the settings dialog does: each job once, with the real texts
 * from the app's strings, then the rules and edges that the jobs rest on.
 */
using System.ComponentModel;
using cydetra.Dedupe.App.ViewModels;
using cydetra.Dedupe.Domain;
using Xunit;

namespace cydetra.Dedupe.App.Tests;

/// <summary>
/// Each test builds its own view model from Data, so no state passes between tests; the assertions
/// pin only what the dialog can observe through properties, commands and notifications.
/// </summary>
public class SettingsDialogViewModelTests
{
    /// <summary>
    /// Photos has priority 2 and Archive priority 1, so passing them as Photos, Archive checks that
    /// the view model orders by priority rather than by argument order.
    /// </summary>
    private static readonly PreferredFolderRule Photos = new(Guid.NewGuid(), @"C:\Photos", 2, true);
    private static readonly PreferredFolderRule Archive = new(Guid.NewGuid(), @"D:\Archive", 1, true);

    /// <summary>
    /// Baseline values: threshold 10, parallelism 4, retention 30 days, no automatic cleanup,
    /// English, one excluded path, and 3 quarantined items of which 1 is old; tests vary it with a
    /// with expression or by passing preferred rules.
    /// </summary>
    private static SettingsDialogData Data(params PreferredFolderRule[] preferred) =>
        new(10, 4, 30, false, "en", @"C:\Quarantine", [@"C:\Temp"], preferred, 3, 1);

    /// <summary>
    /// Records every PropertyChanged name in raise order, repeats included, so tests can count
    /// notifications; it is attached after construction, so only changes made by the test itself
    /// are counted.
    /// </summary>
    private static List<string?> Notifications(INotifyPropertyChanged viewModel)
    {
        var names = new List<string?>();
        viewModel.PropertyChanged += (_, e) => names.Add(e.PropertyName);
        return names;
    }

    [Fact]
    public void Opening_shows_the_given_values_with_general_selected_and_folders_in_priority_order()
    {
        // Archive comes out first because its priority 1 is lower than Photos' 2.
        var viewModel = new SettingsDialogViewModel(Data(Photos, Archive));

        Assert.Equal((10, 4, 30, false, "en", @"C:\Quarantine"), (viewModel.SimilarityThreshold, viewModel.MaxParallelism,
            viewModel.RetentionDays, viewModel.AutomaticQuarantineCleanup, viewModel.Language, viewModel.QuarantinePath));
        // Languages is keyed by language code, so the selected code must map to its display name.
        Assert.Equal("English", viewModel.Languages[viewModel.Language]);
        Assert.Equal([@"C:\Temp"], viewModel.ExcludedPaths);
        Assert.Equal([Archive, Photos], viewModel.PreferredFolders);
        Assert.Equal(["General", "Detection", "Preferred folders", "Safety"], viewModel.Categories.Select(x => x.DisplayName));
        Assert.Same(viewModel.Categories[0], viewModel.SelectedCategory);
        Assert.True(viewModel.IsGeneralSelected);
    }

    [Fact]
    public void Selecting_a_category_shows_exactly_its_section_and_notifies_every_flag()
    {
        var viewModel = new SettingsDialogViewModel(Data());
        var changed = Notifications(viewModel);

        // Walking from the last category down to the first makes every step a real change,
        // including the final return to General, which was selected at the start; four changes,
        // each notifying all four flags, give the count of 4 checked below.
        for (var i = viewModel.Categories.Count - 1; i >= 0; i--)
        {
            viewModel.SelectedCategory = viewModel.Categories[i];
            // Exactly one flag is true at a time: the one whose index matches the selected
            // category.
            bool[] expected = [i == 0, i == 1, i == 2, i == 3];
            Assert.Equal(expected, new[] { viewModel.IsGeneralSelected, viewModel.IsDetectionSelected,
                viewModel.IsPreferredFoldersSelected, viewModel.IsSafetySelected });
        }

        foreach (var flag in new[] { nameof(viewModel.IsGeneralSelected), nameof(viewModel.IsDetectionSelected),
                     nameof(viewModel.IsPreferredFoldersSelected), nameof(viewModel.IsSafetySelected) })
        {
            Assert.Equal(4, changed.Count(x => x == flag));
        }
    }

    /// <summary>
    /// The cases sit on both sides of each band edge: 4 is still Strict, 5 starts Balanced, 14 is
    /// still Balanced and 15 starts Broad.
    /// </summary>
    [Theory]
    [InlineData(4, "Strict", "Finds only files that are nearly identical, such as the same photo saved twice.")]
    [InlineData(5, "Balanced", "Also finds resized or recompressed copies.")]
    [InlineData(14, "Balanced", "Also finds resized or recompressed copies.")]
    [InlineData(15, "Broad", "Also finds edited or cropped versions; check each group before removing files.")]
    public void Similarity_texts_follow_the_threshold_and_are_notified(int threshold, string level, string example)
    {
        // Starting from 0 makes every tested threshold differ from the current value, so each case
        // is a real change.
        var viewModel = new SettingsDialogViewModel(Data() with { SimilarityThreshold = 0 });
        var changed = Notifications(viewModel);

        viewModel.SimilarityThreshold = threshold;

        Assert.Equal((level, example, $"Similarity threshold: {threshold}"),
            (viewModel.SimilarityLevel, viewModel.SimilarityExample, viewModel.SimilarityThresholdText));
        Assert.Contains(nameof(viewModel.SimilarityLevel), changed);
        Assert.Contains(nameof(viewModel.SimilarityExample), changed);
        Assert.Contains(nameof(viewModel.SimilarityThresholdText), changed);
    }

    [Fact]
    public void Retention_texts_follow_the_days_and_the_cleanup_choice()
    {
        var viewModel = new SettingsDialogViewModel(Data());
        var changed = Notifications(viewModel);

        // The summary uses the active and old quarantine counts 3 and 1 from Data, and the effect
        // text starts from 30 days without automatic cleanup.
        Assert.Equal("3 items in quarantine, 1 of them older than the retention period.", viewModel.RetentionSummary);
        Assert.Equal("Items older than 30 days stay in quarantine until you remove them.", viewModel.RetentionEffect);

        viewModel.RetentionDays = 7;
        Assert.Equal("Items older than 7 days stay in quarantine until you remove them.", viewModel.RetentionEffect);
        // Changing the days notifies RetentionEffect once; changing the cleanup choice raises it
        // again, since the text depends on both values.
        Assert.Single(changed, nameof(viewModel.RetentionEffect));

        viewModel.AutomaticQuarantineCleanup = true;
        Assert.Equal("Items older than 7 days are removed from quarantine automatically.", viewModel.RetentionEffect);
        Assert.Equal(2, changed.Count(x => x == nameof(viewModel.RetentionEffect)));
    }

    [Fact]
    public void Excluded_folders_are_added_once_ignoring_case_and_removed()
    {
        var viewModel = new SettingsDialogViewModel(Data() with { ExcludedPaths = [] });
        var changed = Notifications(viewModel);
        Assert.False(viewModel.HasExcludedPaths);

        // The second add differs only in case, so it counts as the same folder and the first
        // spelling is kept; HasExcludedPaths is notified only for the change from empty to
        // non-empty.
        viewModel.AddExclusion(@"C:\Temp");
        viewModel.AddExclusion(@"c:\temp");
        Assert.Equal([@"C:\Temp"], viewModel.ExcludedPaths);
        Assert.True(viewModel.HasExcludedPaths);
        Assert.Single(changed, nameof(viewModel.HasExcludedPaths));

        // The command takes the path string itself as its parameter.
        viewModel.RemoveExclusionCommand.Execute(@"C:\Temp");
        Assert.Empty(viewModel.ExcludedPaths);
        Assert.False(viewModel.HasExcludedPaths);
        Assert.Equal(2, changed.Count(x => x == nameof(viewModel.HasExcludedPaths)));
    }

    [Fact]
    public void Preferred_folders_are_added_once_with_the_next_priority_removed_and_cleared()
    {
        var viewModel = new SettingsDialogViewModel(Data(Photos, Archive));
        var changed = Notifications(viewModel);

        // The new folder gets priority 3, one past the two existing rules, and starts enabled; the
        // lowercase copy of C:\Photos is ignored as a duplicate.
        viewModel.AddPreferredFolder(@"E:\Backup");
        viewModel.AddPreferredFolder(@"c:\photos");
        Assert.Equal([@"D:\Archive", @"C:\Photos", @"E:\Backup"], viewModel.PreferredFolders.Select(x => x.Path));
        Assert.Equal(3, viewModel.PreferredFolders[2].Priority);
        Assert.True(viewModel.PreferredFolders[2].IsEnabled);

        viewModel.RemovePreferredCommand.Execute(Archive);
        Assert.Equal([@"C:\Photos", @"E:\Backup"], viewModel.PreferredFolders.Select(x => x.Path));
        Assert.True(viewModel.HasPreferredFolders);

        viewModel.ClearPreferredFoldersCommand.Execute(null);
        Assert.Empty(viewModel.PreferredFolders);
        Assert.False(viewModel.HasPreferredFolders);
        // Three notifications match the three changes to the list, the add, the remove and the
        // clear, although the value stays true until the clear; the ignored duplicate add raises
        // none.
        Assert.Equal(3, changed.Count(x => x == nameof(viewModel.HasPreferredFolders)));
    }

    [Fact]
    public void Moving_a_preferred_folder_stops_at_the_ends_and_skips_a_rule_not_listed()
    {
        var viewModel = new SettingsDialogViewModel(Data(Photos, Archive));
        var stranger = new PreferredFolderRule(Guid.NewGuid(), @"F:\Elsewhere", 1, true);

        // Moving the first rule up or the last rule down changes nothing, and a rule not in the
        // list is skipped in either direction, so the order stays as it was.
        viewModel.MovePreferredUpCommand.Execute(Archive);
        viewModel.MovePreferredDownCommand.Execute(Photos);
        viewModel.MovePreferredUpCommand.Execute(stranger);
        viewModel.MovePreferredDownCommand.Execute(stranger);
        Assert.Equal([Archive, Photos], viewModel.PreferredFolders);

        // A move swaps neighbours, so down then up restores the original order.
        viewModel.MovePreferredDownCommand.Execute(Archive);
        Assert.Equal([Photos, Archive], viewModel.PreferredFolders);
        viewModel.MovePreferredUpCommand.Execute(Archive);
        Assert.Equal([Archive, Photos], viewModel.PreferredFolders);
    }

    [Fact]
    public void Saving_clamps_the_numbers_renumbers_priorities_in_list_order_and_keeps_the_edits()
    {
        var viewModel = new SettingsDialogViewModel(Data(Photos, Archive));
        viewModel.AddPreferredFolder(@"E:\Backup");
        // Moves E:\Backup from third to second place, giving Archive, Backup, Photos.
        viewModel.MovePreferredUpCommand.Execute(viewModel.PreferredFolders[2]);
        viewModel.SimilarityThreshold = 40;
        viewModel.MaxParallelism = 0;
        viewModel.RetentionDays = 5000;
        viewModel.AutomaticQuarantineCleanup = true;
        viewModel.QuarantinePath = @"Q:\Held";
        viewModel.AddExclusion(@"C:\Windows");

        // The expected result clamps threshold 40 to 32, parallelism 0 to 1 and retention 5000 to
        // 3650, while the quarantine counts pass through from the input.
        var result = viewModel.CreateResult();

        Assert.Equal((32, 1, 3650, true, "en", @"Q:\Held", 3, 1), (result.SimilarityThreshold, result.MaxParallelism,
            result.RetentionDays, result.AutomaticQuarantineCleanup, result.Language, result.QuarantinePath,
            result.ActiveQuarantineCount, result.OldQuarantineCount));
        Assert.Equal([@"C:\Temp", @"C:\Windows"], result.ExcludedPaths);
        // Priorities are renumbered from 1 in list order, so Photos' original 2 becomes 3 after
        // Backup moved into the middle.
        Assert.Equal([(@"D:\Archive", 1), (@"E:\Backup", 2), (@"C:\Photos", 3)], result.PreferredFolders.Select(x => (x.Path, x.Priority)));
    }
}
