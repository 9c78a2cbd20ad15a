/*
 * A folder whose files are preferred as the copy to keep. A lower Priority ranks higher, and
 * IsEnabled switches the rule off without removing it.
 */
namespace cydetra.Dedupe.Domain;

public sealed record PreferredFolderRule(Guid Id, string Path, int Priority, bool IsEnabled);
