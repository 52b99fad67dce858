/*
 * Shows or hides a progress panel with a message, reached through a static instance set by the
 * first Awake.
 */
using UnityEngine;
using UI = UnityEngine.UI;

public class ProgressMessage : MonoBehaviour {	
	public static ProgressMessage instance;
	
	[SerializeField]
	private GameObject progressMessageGameObject;
	
	[SerializeField]
	private UI.Text messageText;
	
	private void Awake() {
		// A second copy only logs an error and leaves the existing instance in place.
		if (instance) {
			Debug.LogError("ProgressMessage instance is not unique");			
		} else {
			instance = this;
		}
	}
	
	internal void Open(string message, bool unknown) {
		progressMessageGameObject.SetActive(true);
		messageText.text = message;
	}
	
	internal void Close() {
		progressMessageGameObject.SetActive(false);
	}
}
