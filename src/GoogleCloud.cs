/*
 * Hides the scene's UI background object on start and passes cloud load and save requests to the
 * platform layer.
 */
using UnityEngine;

/// <summary>
/// クラウドの処理をひとまとめにしたクラス
/// </summary>
public class GoogleCloud : MonoBehaviour
{
    public static GameObject Background;

    public void Start()
    {
        //	キャンバス上のオブジェクトを取得
        Background = GameObject.Find("UIBackground");

        //	バックグラウンドを非表示!
        Background.SetActive(false);
    }

    private void Update()
    {
    }

    public void cloudLoad()
    {
        Platform.CloudLoad();
    }

    public void cloudSave()
    {
        // The local save, tagged with the coupon reason, runs before the cloud save starts.
        SaveLoadManager.Save(SaveLoadManager.SaveReason.Coupon);
        Platform.CloudSave();
    }
}
