/*
 * The rules that select files in a whole batch of duplicate groups at once.
 */
namespace cydetra.Dedupe.Domain;

public enum BatchSelectionRule
{
}
