using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using Steamworks;

/// <summary>
/// Logo splash that sets up Play Games and loads scene 1 after a short delay or on a key or click.
/// </summary>
public class LogoPresent : MonoBehaviour
{
	public Text SteamTest;

    public Image Logo;
	
	public Image avatarImage;
	private int avatarInt = 0;
	private uint width;				
	private uint height;				
	Texture2D downloadedAvatar;
	Rect rect = new Rect(0, 0, 184, 184);
	Vector2 pivot = new Vector2(0.5f, 0.5f);

	public float fDtime;
		
	public string[] starStrings;

	PlayGamesClientConfiguration config;

	// Use this for initialization
	void Start ()
	{
		fDtime = 0;
		config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
		// InitializeInstance must run before Activate so the saved-games configuration is used.
		PlayGamesPlatform.InitializeInstance(config);

		PlayGamesPlatform.DebugLogEnabled = true;

		//관리, 활성화 하는부분
		PlayGamesPlatform.Activate();
	}

	void SocialLogin()
    {
        //인증이 안되어 있다면 인증 받기
       if (!Social.localUser.authenticated)
       {
            //회원가입
            Social.localUser.Authenticate((bool success) =>
            {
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

	// Update is called once per frame
	void Update ()
	{
		fDtime += Time.deltaTime;
        // PresentLogo is never started, so this call stops nothing; the timer below drives the
        // scene change.
        StopCoroutine(PresentLogo());
        // With fDtime counted in seconds, the splash leaves after just over two seconds, or sooner
        // on Escape, left click or Submit.
        if (fDtime > 2 || Input.GetKeyDown(KeyCode.Escape) || Input.GetMouseButtonDown(0) || Input.GetButtonDown("Submit"))
        {
            // LoadScene runs again on every frame until the new scene replaces this one.
            SceneManager.LoadScene(1);
        }
	}
	
	/// <summary>
	/// Polls until Steam returns an avatar handle, then copies its RGBA pixels into a sprite.
	/// </summary>
	IEnumerator _FetchAvatar() 
	{
		//사용자가 프로필 사진을 공유하지 않았거나, Steam 사용자 정보가 아직 로드되지 않은 경우 -1을 반환합니다.
		avatarInt = SteamFriends.GetLargeFriendAvatar(SteamUser.GetSteamID());
		// The handle is read again each frame until the avatar has loaded.
		while (avatarInt == -1) // -1 is returned if the local users avatar hasn't been loaded yet
		{
		     yield return null; // let the game breath until the next frame
		     avatarInt = SteamFriends.GetLargeFriendAvatar(SteamUser.GetSteamID());
		    //사용자의 프로필 사진이 아직 로드되지 않았다면, Steam이 이를 로드하도록 호출합니다. 
		    // 콜백 handler은 이를 받습니다.  avatarInt는 사용자 avatar를 대표하는 핸들이라고 생각하는 것이 좋습니다. 
		    //핸들은 SteamUtils API의 함수 호출 에 사용됩니다. 
		    //호출 위치: GetImage 
		}

		if (avatarInt > 0) // Steam always returns -1 or > 0
		{
		     // get Image size
		    //아바타의 사이즈를 받아 오는 것이라고 생각하면 됩니다. 
		    Steamworks.SteamUtils.GetImageSize(avatarInt, out width, out height);
		    //이는 아바타의 가로 세로 픽셀 사이즈입니다.  worked을 보면 width 가 0보다 커야 한다는 걸 알 수 있습니다. 
		     
		    // worked
		    //핸들과 값이 잘 돌아 갔다면, 
		    //아바타를 색상값(배열형)으로 받아 옵니다. 
		    //Texture2D와 Sprite로 변환하여 avatar Image에 표시 합니다. 
		    if (width > 0 && height > 0)
		    {
		         // Create a Texture2D to store avatar data in
		        byte[] image = new byte[width * height * 4];
		        //Steam의 ISteamUtils 인터페이스에 있는 많은 함수처럼 이미 할당된 버퍼의 포인터와 버퍼의 크기를 전달해야합니다.
		         
		        //Steam에서 돌아온 이미지는 한  픽셀 당 색 데이터 4바이트를 가지고 있습니다.  해서 곱하기 4를 해줘야 하는 겁니다. 
		        Steamworks.SteamUtils.GetImageRGBA(avatarInt, image, (int)(width * height * 4));
		         //RGBA 메모리 버퍼 에서 이미지를 가져옵니다. 
		     
		        // Convert Raw Texture to Sprite and set the Image component .sprite of our imageAvatar GameObject
		        downloadedAvatar = new Texture2D((int)width, (int) height, TextureFormat.RGBA32 , false );
		        // The buffer holds four bytes per pixel, so a 184 by 184 avatar takes 184 * 184 *
		        // 4 = 135424 bytes, which matches an RGBA32 texture of that size.
		        downloadedAvatar.LoadRawTextureData(image);
		        downloadedAvatar.Apply();
		        //Sprite가 필요한 곳에 Class Sprite의 멤버 함수인 Create를 이용해 Sprite를 생성하세요. 
		        avatarImage.sprite = Sprite.Create(downloadedAvatar, rect, pivot );
		    }
		}
	}

   /// <summary>
   /// Waits a second, scales the logo to full size, then loads scene 1 after three more seconds.
   /// </summary>
   IEnumerator PresentLogo()
    {
        yield return new WaitForSeconds(1f);
        iTween.ScaleTo(Logo.gameObject, iTween.Hash("scale", Vector3.one, "speed", 0.5f));
        yield return new WaitForSeconds(3);
        SceneManager.LoadScene(1);
    }
}
