/*
 * Drives the main menu. At start it reports the saved highest stage to a leaderboard, signs in to
 * the social platform, localizes the button labels and fades out a black cover. Update adds
 * keyboard navigation among three buttons, plus debug keys that set or clear the saved stage
 * progress. Button handlers set GameManager.GM and load a scene through an async loader that fills
 * a progress bar.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using UnityEngine.EventSystems;

public class Mainmenu : MonoBehaviour
{
    public Button SingleButton;
	public Button MultiButton;
	public Button ExitButton;
	public Button CreditButton;

    public Text SingleButtonText;
    public Text MultiButtonText;
    public Text ExitButtonText;
	public Text CreditButtonText;
	public Text CloudSaveButtonText;
	public Text CloudLoadButtonText;
    public Text Googleplaylogintxt;

    public bool SaveStageClear;

    public GameObject blackScreen;
	public GameObject CreditScreen;

	public bool FocusOn;
	private GameObject FocusObj;

	public bool bSavefull;

	public GameObject AllclearBtn;

	public GameObject loadingScreen;
	public Slider slider;
	public Text progressText;

    // Use this for initialization
    void Start ()
    {
        // GetInt gives 0 when the key is absent, so a fresh install reports nothing; only 2
        // through 31 are sent, e.g. a stored 5 is reported while 1 or 32 is not.
        int nHighestLevel = PlayerPrefs.GetInt(SaveLoadManager.CLEAR_SINGLE_STAGE_PREF_KEY);
        if(nHighestLevel > 1 && nHighestLevel < 32) {
            Social.ReportScore(nHighestLevel, "YOUR_LEADERBOARD_ID", (bool _send) => {
                if(_send == true) {
                    nHighestLevel = 0;
                }
            });
        }

        loadingScreen.SetActive(false);

		// Looked up by name, replacing any inspector value; Find returns only active objects, and
		// the R+T shortcut below dereferences this.
		AllclearBtn = GameObject.Find("AllClearBtn");

		if (!Social.localUser.authenticated){
			SocialLogin();
		}

        // Only these four system languages get translated labels; any other language keeps the
        // text set on the Text components in the scene.
        if(Application.systemLanguage == SystemLanguage.Japanese) {
            SingleButtonText.text = "シングルプレイ";
            MultiButtonText.text = "マルチプレイ";
            ExitButtonText.text = "エグジット";
            CreditButtonText.text = "クレジット";
			CloudSaveButtonText.text = "クラウドデー" + System.Environment.NewLine + "タを保存する";
			CloudLoadButtonText.text = "クラウドデー" + System.Environment.NewLine + "タをロードする";
            Googleplaylogintxt.text = "Googleプレイログイン";
        }
        else if(Application.systemLanguage == SystemLanguage.Korean) {
            SingleButtonText.text = "싱글 플레이";
            MultiButtonText.text = "멀티 플레이";
            ExitButtonText.text = "나가기";
            CreditButtonText.text = "만든 사람들";
			CloudSaveButtonText.text = "클라우드" + System.Environment.NewLine + "데이터 저장하기";
			CloudLoadButtonText.text = "클라우드" + System.Environment.NewLine +  "데이터 로드하기";
            Googleplaylogintxt.text = "구글플레이로그인";
        }
        else if(Application.systemLanguage == SystemLanguage.ChineseTraditional) {
            SingleButtonText.text = "單人遊戲";
            MultiButtonText.text = "多人模式";
            ExitButtonText.text = "離開";
            CreditButtonText.text = "製作團隊";
			CloudSaveButtonText.text = "儲存 Google 雲端資料";
			CloudLoadButtonText.text = "讀取 Google 雲端資料";
            Googleplaylogintxt.text = "GooglePlay登錄";
		}
		else if(Application.systemLanguage == SystemLanguage.ChineseSimplified) {
            SingleButtonText.text = "单人游戏";
            MultiButtonText.text = "多人模式";
            ExitButtonText.text = "离开";
            CreditButtonText.text = "制作团队";
			CloudSaveButtonText.text = "保存云数据";
			CloudLoadButtonText.text = "導入雲數據";
            Googleplaylogintxt.text = "GooglePlay登錄";
        }

		// Without a blackScreen there is nothing to fade.
		if(blackScreen == null) {
			StartCoroutine(StartCallback());
			return;
		}

		// Shown first so the one-second fade to alpha 0 is visible; StartCallback deactivates it
		// after that same second.
		blackScreen.SetActive(true);

		iTween.FadeTo(blackScreen, iTween.Hash("alpha", 0, "time", 1f));

		StartCoroutine(StartCallback());
		
	}

	/// <summary>
	/// Waits one second, matching the fade time, then deactivates the cover; the null check covers
	/// the path where Start had no blackScreen.
	/// </summary>
	IEnumerator StartCallback()
	{
        yield return new WaitForSeconds(1);
        if(blackScreen != null) {
            blackScreen.SetActive(false);
        }
        yield return null;
	}

	public void LoadSceneIndex(int sceneIndex)
	{
		loadingScreen.SetActive(true);

		StartCoroutine(LoadAsynchronously(sceneIndex));
	}

	IEnumerator LoadAsynchronously(int sceneIndex)
	{
		AsyncOperation operation = SceneManager.LoadSceneAsync(sceneIndex);

		while(!operation.isDone)
		{
			// Unity reports async load progress only up to 0.9 until the scene activates, so
			// dividing by 0.9 maps it to 0–1; e.g. 0.45 becomes 0.5 and shows as 50%.
			float progress = Mathf.Clamp01(operation.progress / .9f);

			slider.value = progress;
			progressText.text = progress * 100f + "%";

			yield return null;
		}
    }

	void Update()
	{
        // The else-if chain runs at most one branch per frame, so a press moves focus one step:
        // down goes Multi, Single, Exit; up goes Exit, Single, Multi; with nothing selected,
        // Multi.
        if((Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
            && EventSystem.current.currentSelectedGameObject == MultiButton.gameObject) {
            SingleButton.Select();    
        } 
        else if((Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
            && EventSystem.current.currentSelectedGameObject == SingleButton.gameObject) {
            ExitButton.Select();    
        }
        else if((Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
            && EventSystem.current.currentSelectedGameObject == ExitButton.gameObject) {
            SingleButton.Select();    
        } 
        else if((Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
            && EventSystem.current.currentSelectedGameObject == SingleButton.gameObject) {
            MultiButton.Select();    
        }
        else if((Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow) 
            || Input.GetAxisRaw("Menu_Vertical") < 0)
            && EventSystem.current.currentSelectedGameObject == null) {
            MultiButton.Select();
        } 
        else if((Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
            && EventSystem.current.currentSelectedGameObject == null) {
            MultiButton.Select();
        }        

        //단축키 모든 스테이지 클리어
        if ((Input.GetKeyDown(KeyCode.R) && Input.GetKey(KeyCode.T)) || (Input.GetKey(KeyCode.R) && Input.GetKeyDown(KeyCode.T)))
        {
            // Pressing R and T together, in either order, toggles: a visible button means the
            // saved stage is erased, otherwise it becomes 29, which MoveSinge treats as saved
            // data.
            if(AllclearBtn.activeSelf)
            {
                AllclearBtn.SetActive(false);
                PlayerPrefs.DeleteKey(SaveLoadManager.CLEAR_SINGLE_STAGE_PREF_KEY);
            }
            else
            {
                AllclearBtn.SetActive(true);
                PlayerPrefs.SetInt(SaveLoadManager.CLEAR_SINGLE_STAGE_PREF_KEY ,29);
            }
        }

        //esc = 종료
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}

		if (Input.GetKeyDown(KeyCode.F4))
		{
			// F4 erases saved progress without touching AllclearBtn, so the next single-player
			// start goes to scene 2.
			PlayerPrefs.DeleteKey(SaveLoadManager.CLEAR_SINGLE_STAGE_PREF_KEY);
		}
	}

	//종료
	public void Gameexit() 
	{
			Application.Quit();
	}
	
	//1인용 딸깍
	public void MoveSinge() {
		// Set before the load begins, so it already holds SINGLE when the next scene starts.
		GameManager.GM = GameMode.SINGLE;
		int nClearStage = PlayerPrefs.GetInt(SaveLoadManager.CLEAR_SINGLE_STAGE_PREF_KEY, 0);

		// The default 0 covers a missing key; zero or negative starts a new game in scene 2, and
		// any positive count, such as 29 from the debug shortcut, loads scene 63.
		if( nClearStage <= 0) {
			LoadSceneIndex(2);
			print("No Save data");
		}
		else {
			LoadSceneIndex(63);
			print("Yes Save data");
		}

	}

	//버튼 쇼 리더보드 보낸거
	public void ShowLeaderBoard() {
        // When not signed in, the UI is also shown from the callback after a successful sign-in;
        // the call below runs right away in either case.
        if (!Social.localUser.authenticated){
            Social.localUser.Authenticate((bool success) => {
                if(success == true) {
							Social.ShowLeaderboardUI();
                }
			});
		}

  	  	// 리더보드 UI를 표시합니다.
        Social.ShowLeaderboardUI();
	}

	//업적
	public void ShowAchievementUI()
	{
		if (!Social.localUser.authenticated){
            Social.localUser.Authenticate((bool success) => {
                if(success == true) {
					Social.ShowAchievementsUI();
                }
			});
		}
		Social.ShowAchievementsUI();
	}


	//파란창 
	void SocialLogin()
    {
        //인증이 안되어 있다면 인증 받기
       if (!Social.localUser.authenticated)
       {
            //회원가입
            Social.localUser.Authenticate((bool success) =>
            {
                   // Only logs the result, so the menu behaves the same whether sign-in succeeds
                   // or fails.
                   if (success)
                   {
                        Debug.Log("Authentication successful");
                        string userInfo = "Username: " + Social.localUser.userName +
                                 "\nUser ID: " + Social.localUser.id +
                                 "\nIsUnderage: " + Social.localUser.underage;
                        Debug.Log(userInfo);
                   }
                   else
                   {
                        Debug.Log("Authentication failed");
                   }
            });
      }
  }

    //수동 로그인
    public void SocialLogin2()
    {
        //회원가입
        Social.localUser.Authenticate((bool success) =>
        {
            // Asks to authenticate even when already signed in, unlike SocialLogin, and logs the
            // same details.
            if (success)
            {
                Debug.Log("Authentication successful");
                string userInfo = "Username: " + Social.localUser.userName +
                            "\nUser ID: " + Social.localUser.id +
                            "\nIsUnderage: " + Social.localUser.underage;
                Debug.Log(userInfo);
            }
            else
            {
                Debug.Log("Authentication failed");
            }
        });
    }

	//디버그용
	public void StageAllClear()
	{
		// Writes the same 29 as the R+T shortcut but leaves AllclearBtn as it is.
		PlayerPrefs.SetInt(SaveLoadManager.CLEAR_SINGLE_STAGE_PREF_KEY ,29);
	}

	//멀티
	public void MoveMulti() {

		// Multiplayer always loads scene 64, with no check of saved progress.
		GameManager.GM = GameMode.MULTI1vs1;
		LoadSceneIndex(64);
	}
	
	//만든사람
	public void Credit() {

		CreditScreen.SetActive(true);
	}

	/// <summary>
	/// Loads by name and synchronously, bypassing the loading screen used by LoadSceneIndex.
	/// </summary>
	public void mainmenuBtn() {
		SceneManager.LoadScene("mainmenu");
	}

}
