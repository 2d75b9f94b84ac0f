using SmartLocalization;

/// <summary>
/// Texts of the form "$id$fallback": the table's text for id, else the fallback; other texts are
/// returned as they are.
/// </summary>
public static class Localization
{
    public static string getTranslation(string text, char delim)
    {
        if (!HasForm(text, delim))
        {
            return text;
        }
        int end = text.IndexOf(delim, 1);
        string translation = LanguageManager.Instance.GetTextValue(text.Substring(1, end - 1));
        return translation != null ? translation : text.Substring(end + 1);
    }

    public static bool hasDelimiter(string text)
    {
        return HasForm(text, '$');
    }

    static bool HasForm(string text, char delim)
    {
        return text != null && text.Length > 2 && text[0] == delim && text.IndexOf(delim, 1) > 1;
    }
}
