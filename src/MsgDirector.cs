/*
 * Runs the stage intro and the per-level tutorial prompts. Update calls StageDriect while the game
 * is in INTRO or Play. In single mode StageDriect times the intro and sends StageOpening to fade
 * the stage title in and out. It then switches the state to Play and steps through tutorial
 * sequences chosen by GameManager.nLevel or the scene index, with the static nStage_count as the
 * step. One timer, fDtime, is shared by every step, and many timed steps reset it to 0 when they
 * advance. Start fills the achievement panel that StageOpening fades along with the title.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MsgDirector : InitializeBase
{

	/// <summary>
	/// Found in Start. The level 6 tutorial reads its nUseBullet to detect the first shot.
	/// </summary>
	public Gunner gunner;

	public GameObject whiteScreen;
	public GameObject blackScreen;
	
	public Text stage;
	public Text stage_num;
	public Text stage_desc;
	public TextMesh[] textmeshs;

	/// <summary>
	/// Seconds StageOpening holds the title before hiding it. A key press during the intro lowers
	/// it by 2, and the end of the intro restores 2.
	/// </summary>
	public float fOpeningtime = 2f;
	public float fSmoothSpeed = 2f;

	public GameObject Tuto_msg1;
	public GameObject Tuto_msg2;
	public GameObject Tuto_msg3;
	public GameObject Result_Multi;

	public GameObject AchievementsDesc;

	public GameObject animation;

	public string[] stage_num_texts = new string[] { };

	/// <summary>
	/// Input button name that, like any key, speeds up the intro.
	/// </summary>
	public string btnNum;
	/// <summary>
	/// Elapsed seconds shared by the intro, the tip box and every tutorial step.
	/// </summary>
	public float fDtime;

	/// <summary>
	/// While true in INTRO, the timed intro runs. Once cleared, INTRO goes straight to Play.
	/// </summary>
	public bool bIntrofirstplay;
	/// <summary>
	/// Gates one-time actions: finding TipBox4 and starting the level 17 music. When false, levels
	/// 17 and 31 skip their first message step.
	/// </summary>
	public bool bIngamefirstplay;

	public static int nStage_count;

	/// <summary>
	/// Found once, then shown and hidden each frame during the tip step.
	/// </summary>
	GameObject TipBox4;

	public BigPress BigPress;

	/// <summary>
	/// Cached lookup: "animation" in build index 2, "ElecHole" on level 8.
	/// </summary>
	private GameObject TutorialObj;
	public override void InitializeStart()
	{
		if (GameManager.GM == GameMode.SINGLE)
		{
			// Single mode starts behind the black screen, which StageOpening fades out after the
			// title.
			blackScreen.SetActive(true);
		}

		// nStage_count is static, so it survives a death restart (GameManager sets it back to 0 when
		// a stage loads). Above 2, the timer carried over from an earlier scene is cleared here.
		if (nStage_count > 2)
		{
			fDtime = 0f;
		}

		// Restores the input lock and camera follow that the level 6 tutorial turns off
		// mid-sequence.
		Player.bPlayable = true;
		CameraScript.CameraToPlayerActive = true;
		
		Tuto_msg1.SetActive(false);
		Tuto_msg2.SetActive(false);
		Tuto_msg3.SetActive(false);
	}

	void Start()
	{
		gunner = FindObjectOfType<Gunner>();

		// The panel is shown only when a scene object named AchievementsManager exists. Each
		// condition slot fills its title and value texts, or blanks both when the condition is
		// NotUse, so no old text is left behind.
		var achievementsManager = GameObject.Find("AchievementsManager");
		if (achievementsManager != null)
		{
			AchievementsDesc.SetActive(true);
			AchievementsManager manager = achievementsManager.GetComponent<AchievementsManager>();

			//1번 조건
			if (manager.AchievementsCondition1.condition != AchievementsCondition.Conditions.NotUse)
			{
				AchievementsDesc.transform
					.Find("Achievement1Title").GetComponent<Text>()
					.text = manager.AchievementsCondition1.GetTitleText();

				AchievementsDesc.transform
					.Find("Achievement1Value").GetComponent<Text>()
					.text = manager.AchievementsCondition1.value.ToString();
			}
			else
			{
				AchievementsDesc.transform
					.Find("Achievement1Title").GetComponent<Text>()
					.text = string.Empty;

				AchievementsDesc.transform
					.Find("Achievement1Value").GetComponent<Text>()
					.text = string.Empty;

			}

			//2번 조건
			if (manager.AchievementsCondition2.condition != AchievementsCondition.Conditions.NotUse)
			{
				AchievementsDesc.transform
					.Find("Achievement2Title").GetComponent<Text>()
					.text = manager.AchievementsCondition2.GetTitleText();

				AchievementsDesc.transform
					.Find("Achievement2Value").GetComponent<Text>()
					.text = manager.AchievementsCondition2.value.ToString();
			}
			else
			{
				AchievementsDesc.transform
					.Find("Achievement2Title").GetComponent<Text>()
					.text = string.Empty;

				AchievementsDesc.transform
					.Find("Achievement2Value").GetComponent<Text>()
					.text = string.Empty;
			}
		}
		else
		{
			AchievementsDesc.SetActive(false);
		}
	}
	// Update is called once per frame
	void Update()
	{
		// Tutorial steps only advance in INTRO or Play. In the in-game menu the messages are
		// hidden, and steps that activate them every frame bring them back when play resumes.
		if (GameManager.me.GS == GameState.INTRO || GameManager.me.GS == GameState.Play)
		{
			StageDriect();
		}
		else if (GameManager.me.GS == GameState.INGAMEMENUPLAY)
		{
			Tuto_msg1.SetActive(false);
			Tuto_msg2.SetActive(false);
			Tuto_msg3.SetActive(false);
		}
		

	}

	public IEnumerator StageOpening()
	{	
		if(GameManager.GM == GameMode.SINGLE)
        {
            try
            {
				// Example: nLevel 3 shows "2" and stage_num_texts[1]. An out-of-range index is
				// caught and logged, and the fades below still run.
				stage_num.text = (GameManager.nLevel - 1).ToString();
				stage_desc.text = stage_num_texts[GameManager.nLevel - 2];
			}
			catch
            {
				Debug.Log("텍스트 에러 고치길");
            }
			

			// Fade in over 0.5 s. The panel fades only if Start left it active.
			iTween.FadeTo(stage.gameObject, iTween.Hash("alpha", 1, "time", 0.5f));
			iTween.FadeTo(stage_num.gameObject, iTween.Hash("alpha", 1, "time", 0.5f));
			iTween.FadeTo(stage_desc.gameObject, iTween.Hash("alpha", 1, "time", 0.5f));
			if (AchievementsDesc.activeSelf)
			{
				iTween.FadeTo(AchievementsDesc.gameObject, iTween.Hash("alpha", 1, "time", 0.5f));
			}

			yield return new WaitForSeconds(fOpeningtime);

			// A time of 0 hides the texts at once. The black screen then fades over 1 s.
			iTween.FadeTo(stage.gameObject, iTween.Hash("alpha", 0f, "time", 0f));
			iTween.FadeTo(stage_num.gameObject, iTween.Hash("alpha", 0, "time", 0f));
			iTween.FadeTo(stage_desc.gameObject, iTween.Hash("alpha", 0f, "time", 0f));

			if (AchievementsDesc.activeSelf)
			{
				iTween.FadeTo(AchievementsDesc.gameObject, iTween.Hash("alpha", 0f, "time", 0f));
			}

			iTween.FadeTo(blackScreen, iTween.Hash("alpha", 0f, "time", 1f));
		}
		else if(GameManager.GM == GameMode.MULTI1vs1)
        {
			// In multiplayer the result panel is shown for 2 s, then fades over 2 s.
			whiteScreen.SetActive(true);
			Result_Multi.SetActive(true);

			yield return new WaitForSeconds(2f);

			iTween.FadeTo(Result_Multi, iTween.Hash("alpha", 0, "time", 2f));
		}
	
	}


	public void StageDriect()
	{
		if (GameManager.GM == GameMode.SINGLE)
		{

			if (GameManager.me.GS == GameState.INTRO && bIntrofirstplay == true)
			{
				if (Input.anyKeyDown || Input.GetButtonDown(btnNum))
				{
					// A press hides the texts (alpha 0) and adds 0.2 s to the intro timer.
					stage.GetComponent<Text>().color = new Color(0, 0, 0, 0);
					stage_num.GetComponent<Text>().color = new Color(255, 255, 255, 0);
					stage_desc.GetComponent<Text>().color = new Color(255, 255, 255, 0);
					fDtime += 0.2f;
					fOpeningtime -= 2f;
				}
				// Sent by name every frame of the intro.
				SendMessage("StageOpening");
				fDtime += Time.deltaTime;

				if (fDtime > 0.8f)
				{
					// After 0.8 s in build index 2, the intro animation starts. The found object
					// is kept in animation for the 20 s step below.
					if (SceneManager.GetActiveScene().buildIndex == 2)
					{
						animation = GameObject.Find("animation");
						animation.GetComponent<Animator>().SetBool("IntroAni", true);
					}
				}
				// Without presses this takes 3 s, about 180 frames at 60 fps. The timer and
				// opening time are reset so the Play steps start from zero.
				if (fDtime > 3f)
				{
					bIntrofirstplay = false;
					fDtime = 0f;
					fOpeningtime = 2f;
					GameManager.me.GS = GameState.Play;
				}
			}
			// 맨 처음 플레이인 스테이지 이외에 이제 플레이를 해보는
			//스테이지를 체크함.
			else if (GameManager.me.GS == GameState.INTRO && bIntrofirstplay == false
				&& GameManager.me.GS != GameState.Play)
			{
				// Later INTRO entries, with the flag already cleared, go straight to Play.
				GameManager.me.GS = GameState.Play;
			}



			if (GameManager.me.GS == GameState.Play)
			{
				blackScreen.SetActive(false);

				stage.gameObject.SetActive(false);
				stage_num.gameObject.SetActive(false);
				stage_desc.gameObject.SetActive(false);
				// 도전과제는 Desc 스크립트에서 달성 여부 비활성화.

				AchievementsDesc.SetActive(false);

				if (BigPress)
				{
					// This block and the level blocks below advance the same nStage_count and
					// fDtime. Once this tip ends at step 1, their step 0 is skipped.
					switch (nStage_count)
					{
						case 0:
							if (bIngamefirstplay == true)
							{
								TipBox4 = GameObject.Find("TipBox4");
								bIngamefirstplay = false;
							}

							TipBox4.SetActive(true);
							fDtime += Time.deltaTime;
							Tuto_msg1.SetActive(false);
							if (fDtime > 2f)
							{
								fDtime = 0f;
								TipBox4.SetActive(false);
								nStage_count = 1;
							}
							break;

						case 1:
							break;
					}
				}
				
				if(SceneManager.GetActiveScene().buildIndex == 2)
                {
					if (TutorialObj == null)
                    {
						TutorialObj = GameObject.Find("animation");
                    }
					// The player stays locked while the animation object is active.
					if (TutorialObj && TutorialObj.activeSelf)
					{
						Player.bPlayable = false;
                    }
					else
					{
						Player.bPlayable = true;
					}

					switch (nStage_count)
					{
						case 0:
							fDtime += Time.deltaTime;
							// 20 s counted since Play began, because the intro reset fDtime. The
							// animation is then stopped and deactivated, and step 1 restores
							// control.
							if (fDtime > 20f)
							{
								animation.GetComponent<Animator>().SetBool("IntroAni", false);
								if (animation && animation.activeSelf)
								{
									animation.SetActive(false);
								}

								nStage_count = 1;
							}
							break;

						case 1:
							Player.bPlayable = true;
							break;
					}
				}
				
				if (GameManager.nLevel == 6)
				{
					switch (nStage_count)
					{
						case 0:
							Tuto_msg1.SetActive(true);
							fDtime += Time.deltaTime;
							// Both a fired bullet and fDtime above 1 are needed. Since fDtime
							// counts from the start of Play, a first shot after one second
							// advances in the same frame.
							if(gunner!=null && gunner.nUseBullet >= 1)
							{
								Tuto_msg1.SetActive(false);
								if (fDtime > 1f)
								{
									fDtime = 0f;
									nStage_count = 1;
								}
							}

							break;
						case 1:

							fDtime += Time.deltaTime;
							// Using the frame time as t moves the camera by that fraction of the
							// remaining gap each frame. At 60 fps a size gap of 2 shrinks by about
							// 1/60 per frame, so it approaches 3 without reaching it exactly.
							Camera.main.transform.position = Vector3.Slerp(Camera.main.transform.position, new Vector3(-6, 0.5f, -3f), Time.smoothDeltaTime);
							Player.bPlayable = false;
							CameraScript.CameraToPlayerActive = false;
							Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize,3f,Time.deltaTime);
							if (fDtime > 1)
							{
								Tuto_msg2.SetActive(true);

							}
							// After 5 s control returns, but the camera stays detached until step
							// 3.
							if (fDtime > 5)
							{
								fDtime = 0f;
								Tuto_msg3.SetActive(false);
								Tuto_msg2.SetActive(false);
								Player.bPlayable = true;
								nStage_count = 2;
								
							}

							break;

						case 2:

							fDtime += Time.deltaTime;
							Tuto_msg3.SetActive(true);
							// Pans to the second point and eases the size back toward 5.1 for 5 s.
							Camera.main.transform.position = Vector3.Slerp(Camera.main.transform.position, new Vector3(-10, 0, -3f), Time.smoothDeltaTime);
							Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, 5.1f, Time.deltaTime);
							if (fDtime > 5f)
							{
								fDtime = 0f;
								nStage_count = 3;
								Tuto_msg3.SetActive(false);
							}
							break;

						case 3:
							// From here nStage_count is above 2, so InitializeStart clears fDtime
							// on the next initialization.
							CameraScript.CameraToPlayerActive = true;
							break;



					}
				}
				else if (GameManager.nLevel == 8)
				{
					switch (nStage_count)
					{
						case 0:
							Tuto_msg1.SetActive(true);
							if(TutorialObj == null)
                            {
								// On level 8 the hint stays until the ElecHole object is
								// destroyed. Unity's overloaded null check on TutorialObj detects the
								// destroyed object.
								TutorialObj = GameObject.Find("ElecHole");
                            }
							// Step 0 lasts while the looked-up object exists.
							if (!TutorialObj)
							{
								nStage_count = 1;
							}
							break;
						case 1:
							// Message 1 is hidden only while message 2 is inactive.
							if (!Tuto_msg2.activeSelf)
							{
								Tuto_msg1.SetActive(false);
							}
							break;
					}
				}
				else if (GameManager.nLevel == 9)
				{
					switch (nStage_count)
					{
						case 0:
							Tuto_msg1.SetActive(true);

							fDtime += Time.deltaTime;
							// Message 1 stays up for 7 s.
							if (fDtime > 7f)
							{
								fDtime = 0f;
								nStage_count = 1;


							}


							break;
						case 1:
							if (!Tuto_msg2.activeSelf)
							{
								Tuto_msg1.SetActive(false);
							}
							break;
					}
				}
                else if (GameManager.nLevel == 17)
                {
					switch (nStage_count)
					{
						case 0:
							Tuto_msg1.SetActive(true);
							Tuto_msg2.SetActive(false);
							fDtime += Time.deltaTime;



				

							// With the flag already false, step 0 ends on its first frame.
							if (fDtime > 14.7f || bIngamefirstplay == false)
							{
								nStage_count = 1;
							}

								
							break;
						case 1:
							// This step activates message 2, so the body runs only while message 2
							// is inactive. The clip is loaded from Resources and played once.
							if (!Tuto_msg2.activeSelf)
							{
								Tuto_msg1.SetActive(false);
								Tuto_msg2.SetActive(true);

								if (bIngamefirstplay == true)
								{
									SoundManager.me.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sounds/BGM/Dawn_small");
									
									SoundManager.me.GetComponent<AudioSource>().Play();
									bIngamefirstplay = false;
								}
							}
							break;
					} 
					 

				}
                else if (GameManager.nLevel == 31)
                {
					switch (nStage_count)
					{
						case 0:
							Tuto_msg1.SetActive(true);
							Tuto_msg2.SetActive(false);
							fDtime += Time.deltaTime;

							// Same timing as level 17, without the music.
							if (fDtime > 14.7f ||bIngamefirstplay == false)
							{
								nStage_count = 1;
							}
								

							break;
						case 1:
							if (!Tuto_msg2.activeSelf)
							{
								Tuto_msg1.SetActive(false);
								Tuto_msg2.SetActive(true);

								if (bIngamefirstplay == true)
								{
									bIngamefirstplay = false;
								}
							}
							break;
					}
				}
			}
		}
        else if (GameManager.GM == GameMode.MULTI1vs1)
        {
			fDtime += Time.deltaTime;

			// After 1 s the intro ends. The timer keeps running afterward.
			if(fDtime > 1)
            {
				bIntrofirstplay = false;
				GameManager.me.GS = GameState.Play;
			}

        }

	}

}
