/*
 * Scrolls a credits text block upward and wraps it back to the bottom once it passes moveMaxY;
 * OnExit resets it, hides the credits and returns menu focus to the multiplayer button.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using UnityEngine.EventSystems;

public class CreditProc : MonoBehaviour
{
	public Transform trTexts;
	Vector3 textStartPos;

	public float moveMinY = -500;		
	public float moveMaxY = 750;		
	public float speed = 20f;

	public Button MultiButton;
	public Button ExitButton;

    // Use this for initialization
    void Start ()
	{
		textStartPos = trTexts.localPosition;
		// Only Y is replaced, so the wrap and the OnExit reset keep the editor X and Z but restart
		// from moveMinY.
		textStartPos.y = moveMinY;

	}
	
	// Update is called once per frame
	void Update ()
	{
        if(Input.anyKeyDown || EventSystem.current) {
            ExitButton.Select();
        }


		if(trTexts.localPosition.y >= moveMaxY) {
			trTexts.localPosition = textStartPos;
		}
		else {
			trTexts.Translate(Vector3.up * Time.deltaTime * speed);
		}

		print(trTexts.localPosition.y);
	}

	public void OnExit() {
		trTexts.localPosition = textStartPos;

		gameObject.SetActive(false);
		MultiButton.Select();
	}


}
