/*
 * Bundles every value the settings window reads and writes into one immutable positional record.
 */
using cydetra.Dedupe.Domain;

namespace cydetra.Dedupe.App.ViewModels;

/// <summary>
/// Positional properties are init-only, so edited settings come from with-expressions that create
/// new copies.
/// </summary>
public sealed record SettingsDialogData(
    int SimilarityThreshold,
    int MaxParallelism,
    int RetentionDays,
    bool AutomaticQuarantineCleanup,
    string Language,
    string QuarantinePath,
    IReadOnlyList<string> ExcludedPaths,
    IReadOnlyList<PreferredFolderRule> PreferredFolders,
    int ActiveQuarantineCount,
    int OldQuarantineCount);
