/*
 * Builds a bug report from four localized text entries plus the serialized save data, and passes
 * all five to the shared Platform instance's Report call.
 */
using UnityEngine;

public class PlatformReport : MonoBehaviour
{
    public static void ReportBugByMailSaveFileOnUiThread()
    {
        var title = TextHelper.GetText("platform_report_popup_title");
        var mail = TextHelper.GetText("platform_report_mail");
        var subject = TextHelper.GetText("platform_report_subject");
        var text = TextHelper.GetText("platform_report_text");
        var bin = PlatformSaveUtil.SerializeSaveData();
        Platform.instance.Report(title, mail, subject, text, bin);
    }

}
