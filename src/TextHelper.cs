/*
 * Looks up display strings by key in a fixed table that is built once, when the class is first
 * used.
 */
using System.Collections.Generic;

/// <summary>
/// Texts by key; an unknown key gives the key itself.
/// </summary>
public static class TextHelper
{
    static readonly Dictionary<string, string> texts = new Dictionary<string, string>
    {
        { "platform_report_popup_title", "Send a bug report" },
        { "platform_report_mail", "support@example.com" },
        { "platform_report_subject", "Bug report" },
        { "platform_report_text", "Please tell us what happened. Your save data is attached." },
    };

    public static string GetText(string key)
    {
        string text;
        // A missing entry shows as its key instead of throwing, but a null key still throws from
        // TryGetValue.
        return texts.TryGetValue(key, out text) ? text : key;
    }
}
