// Stand-ins for the phone's mail client and share sheet, which the Platform layer hands a bug
// report (Report) and a screenshot (ShareScreenshot) to; neither can be had here. Each writes what
// it was handed as files into a folder (a fresh folder under Path.GetTempPath()) and keeps the
// last one readable.
using System;
using System.IO;

/// <summary>A mail handed to the mail client.</summary>
public class SentMail
{
    /// <summary>The title of the mail chooser the mail was handed over with.</summary>
    public string title;
    public string to;
    public string subject;
    public string text;
    /// <summary>The attached bytes.</summary>
    public byte[] attachment;
}

public static class MailService
{
    static string folder;
    static int count;

    /// <summary>The last mail sent, or null.</summary>
    public static SentMail LastMail { get; private set; }

    /// <summary>Writes the mail into a sub-folder of its own (chooser title, to, subject, text in mail.txt, the attachment beside it by its name).</summary>
    public static void Send(string title, string to, string subject, string text, byte[] attachment, string attachmentName)
    {
        folder ??= Path.Combine(Path.GetTempPath(), "MailOutbox-" + Guid.NewGuid().ToString("N"));
        string dir = Path.Combine(folder, "mail-" + ++count);
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "mail.txt"), $"Chooser: {title}\nTo: {to}\nSubject: {subject}\nAttachment: {attachmentName}\n\n{text}");
        File.WriteAllBytes(Path.Combine(dir, attachmentName), attachment);
        LastMail = new SentMail { title = title, to = to, subject = subject, text = text, attachment = attachment };
    }

    internal static void ResetState()
    {
        folder = null;
        count = 0;
        LastMail = null;
    }
}

public static class ShareService
{
    static string folder;

    /// <summary>The file of the last share, or null.</summary>
    public static string LastPath { get; private set; }

    /// <summary>Writes the bytes to a file named name in the share folder (overwriting one of the same name).</summary>
    public static void Share(byte[] png, string name)
    {
        folder ??= Path.Combine(Path.GetTempPath(), "ShareSheet-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        LastPath = Path.Combine(folder, name);
        File.WriteAllBytes(LastPath, png);
    }

    internal static void ResetState()
    {
        folder = null;
        LastPath = null;
    }
}
