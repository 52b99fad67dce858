// Stand-ins for the phone's mail client and share sheet, which the Platform layer hands a bug
// report (Report) and a screenshot (ShareScreenshot) to; neither can be had here. Each writes what
// it was handed as files into a folder (a settable static path, by default a fresh folder under
// Path.GetTempPath()) and keeps the last one readable.
using System;
using System.IO;
using System.Text;

/// <summary>A mail handed to the mail client.</summary>
public class SentMail
{
    public string to;
    public string subject;
    public string text;
    /// <summary>The attached bytes, or null.</summary>
    public byte[] attachment;
    public string attachmentName;
    /// <summary>The folder the mail was written to: mail.txt, and the attachment by its name.</summary>
    public string folder;
    /// <summary>The attachment's file, or null.</summary>
    public string attachmentPath;
}

public static class MailService
{
    static string folder;
    static int count;

    /// <summary>Where mails are written, one sub-folder each. Settable; by default a fresh folder under the temp path.</summary>
    public static string Folder
    {
        get => folder ??= Path.Combine(Path.GetTempPath(), "MailOutbox-" + Guid.NewGuid().ToString("N"));
        set => folder = value;
    }

    /// <summary>The last mail sent, or null.</summary>
    public static SentMail LastMail { get; private set; }


    /// <summary>Writes the mail (to, subject, text in mail.txt, the attachment beside it) and returns it.</summary>
    public static SentMail Send(string to, string subject, string text, byte[] attachment, string attachmentName)
    {
        count++;
        string dir = Path.Combine(Folder, "mail-" + count.ToString("D4"));
        Directory.CreateDirectory(dir);
        var body = new StringBuilder();
        body.Append("To: ").Append(to).Append('\n');
        body.Append("Subject: ").Append(subject).Append('\n');
        if (attachment != null) body.Append("Attachment: ").Append(SafeName(attachmentName, "attachment.bin")).Append('\n');
        body.Append('\n').Append(text);
        File.WriteAllText(Path.Combine(dir, "mail.txt"), body.ToString(), Encoding.UTF8);
        string attachmentPath = null;
        if (attachment != null)
        {
            attachmentPath = Path.Combine(dir, SafeName(attachmentName, "attachment.bin"));
            File.WriteAllBytes(attachmentPath, attachment);
        }
        LastMail = new SentMail
        {
            to = to,
            subject = subject,
            text = text,
            attachment = attachment == null ? null : (byte[])attachment.Clone(),
            attachmentName = attachmentName,
            folder = dir,
            attachmentPath = attachmentPath,
        };
        return LastMail;
    }

    internal static string SafeName(string name, string fallback)
    {
        name = string.IsNullOrEmpty(name) ? "" : Path.GetFileName(name);
        return string.IsNullOrEmpty(name) ? fallback : name;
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
    static int count;

    /// <summary>Where shared files are written. Settable; by default a fresh folder under the temp path.</summary>
    public static string Folder
    {
        get => folder ??= Path.Combine(Path.GetTempPath(), "ShareSheet-" + Guid.NewGuid().ToString("N"));
        set => folder = value;
    }

    /// <summary>The file of the last share, or null.</summary>
    public static string LastPath { get; private set; }


    /// <summary>Writes the bytes to a file named name in Folder (overwriting one of the same name) and returns its path.</summary>
    public static string Share(byte[] png, string name)
    {
        if (png == null) throw new ArgumentNullException(nameof(png));
        Directory.CreateDirectory(Folder);
        string path = Path.Combine(Folder, MailService.SafeName(name, "share.png"));
        File.WriteAllBytes(path, png);
        count++;
        LastPath = path;
        return path;
    }

    internal static void ResetState()
    {
        folder = null;
        count = 0;
        LastPath = null;
    }
}
