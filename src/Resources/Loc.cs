/*
 * Looks up the app's display texts, which ship as Resources/Strings.resx. T returns the text of a
 * key, F formats that text with arguments in the current culture, and SupportedLanguages maps each
 * language code the texts exist in to the name shown for it.
 */
using System.Globalization;
using System.Resources;

namespace cydetra.Dedupe.App.Resources;

public static class Loc
{
    private static readonly ResourceManager Strings = new("cydetra.Dedupe.App.Resources.Strings", typeof(Loc).Assembly);

    public static IReadOnlyDictionary<string, string> SupportedLanguages { get; } = new Dictionary<string, string>
    {
        ["en"] = "English"
    };

    public static string T(string key) => Strings.GetString(key) ?? key;

    public static string F(string key, params object[] args) => string.Format(CultureInfo.CurrentCulture, T(key), args);
}
