/*
 * Immutable option records that pair a filter or rule value with its display label; file-type
 * options also carry an extension list.
 */
using cydetra.Dedupe.Domain;

namespace cydetra.Dedupe.App.ViewModels;

public sealed record GroupFilterOption(string Key, string Label);
public sealed record FileTypeFilterOption(string Key, string Label, IReadOnlyList<string> Extensions);
public sealed record MinimumSizeOption(long Bytes, string Label);
public sealed record BatchRuleOption(BatchSelectionRule Rule, string Label);
