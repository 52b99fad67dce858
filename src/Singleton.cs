using UnityEngine;

/// <summary>
/// Instance는 씬에 있는 T를 찾아 두고, 그 오브젝트가 살아 있는 동안 재사용한다.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	public static T Instance
	{
		get
		{
			// A destroyed object compares equal to null, so a new scene's T is found again.
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
			}
			return instance;
		}
	}
}
