/*
 * Clears every pending notification through the shared Platform instance, then logs it.
 */
using UnityEngine;

// ローカル通知のハンドラ
public class PlatformLocalNotification {		
	// すべてのローカル通知を削除
	public static void RemoveAllRepeatingNotifications() {
		Platform.instance.ClearAllNotifications();
		
		Debug.Log("RemoveAllRepeatingNotifications");
	}
}
