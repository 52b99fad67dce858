using System.IO;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

/// <summary>
/// The phone's services: notifications, bug report mail, screenshot share, and the cloud save slot
/// of Play Games. Cloud save/load tell the player through ProgressMessage and ConfirmPopup.
/// </summary>
public class Platform
{
    public static readonly Platform instance = new Platform();

    public void ClearAllNotifications()
    {
        NotificationService.CancelAll();
    }

    public void Report(string title, string mail, string subject, string text, byte[] bin)
    {
        MailService.Send(title, mail, subject, text, bin, PlatformSaveUtil.localSaveFileList[0]);
    }

    public void ShareScreenshot(byte[] png)
    {
        ShareService.Share(png, "screenshot.png");
    }

    public static void CloudSave()
    {
        ProgressMessage.instance.Open("Saving to the cloud...", true);
        PlayGamesPlatform.Instance.SaveGame(PlatformSaveUtil.SerializeSaveData(), (SavedGameStatus status) =>
        {
            ProgressMessage.instance.Close();
            if (status == SavedGameStatus.Success)
            {
                ConfirmPopup.instance.Open("Saved to the cloud.");
            }
            else
            {
                ConfirmPopup.instance.Open("Cloud save failed (" + status + ").");
            }
        });
    }

    public static void CloudLoad()
    {
        ConfirmPopup.instance.OpenYesNoPopup("Load the cloud data? The local save will be replaced.", () =>
        {
            ConfirmPopup.instance.Close();
            ProgressMessage.instance.Open("Loading from the cloud...", true);
            PlayGamesPlatform.Instance.LoadGame((SavedGameStatus status, byte[] data) =>
            {
                if (status == SavedGameStatus.Success)
                {
                    File.WriteAllBytes(Path.Combine(Application.persistentDataPath, PlatformSaveUtil.localSaveFileList[0]), data);
                    SaveLoadManager.Load();
                }
                ProgressMessage.instance.Close();
                if (status == SavedGameStatus.Success)
                {
                    ConfirmPopup.instance.Open("Loaded from the cloud.");
                }
                else
                {
                    ConfirmPopup.instance.Open("Cloud load failed (" + status + ").");
                }
            });
        }, () =>
        {
            ConfirmPopup.instance.Close();
        });
    }
}
