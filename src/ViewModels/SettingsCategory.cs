/*
 * Pairs a settings category's lookup key with the label shown for it.
 */
namespace cydetra.Dedupe.App.ViewModels;

public sealed record SettingsCategory(string Key, string DisplayName);
