/// <summary>
/// String extensions for localisation: L() turns a key into its text, NL() marks a text that is no
/// key, so L() shows it as it is.
/// </summary>
public static class LocalizationExtension
{
    // Prefix that NL() puts in front of a text; L() strips it instead of looking the text up.
    private const string NO_LOCALIZATION_MARK = "~";

    //--------------------------------------------------------------

    /// <summary>
    /// Returns the localised text of the key, or the text itself if it was marked with NL().
    /// </summary>
    public static string L(this string key)
    {
        if (key.StartsWith(NO_LOCALIZATION_MARK))
        {
            return key.Substring(NO_LOCALIZATION_MARK.Length);
        }

        return LocalizationManager.GetInstance().LocalizeString(key);
    }
    //--------------------------------------------------------------

    /// <summary>
    /// Marks a text that must not be localised; L() (and so the popup) shows it as it is.
    /// </summary>
    public static string NL(this string text)
    {
        return NO_LOCALIZATION_MARK + text;
    }
}
