using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Stage select: button N starts stage N, which is build index N + 1.
/// </summary>
public class MenuManager : Singleton<MenuManager>
{
	public void OnMenuBtnSet(int n)
	{
		GameManager.GM = GameMode.SINGLE;
		SceneManager.LoadScene(n + 1);
	}
}
