using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Assets by name, loaded from Resources: Sprites/ (Source), Effects/ (GameObjectSource) and
/// MB218/ (MB218_Source, the boss's sprites).
/// </summary>
public class ResourceManager : Singleton<ResourceManager>
{
	public Dictionary<string, Sprite> Source = new Dictionary<string, Sprite>();
	public Dictionary<string, GameObject> GameObjectSource = new Dictionary<string, GameObject>();
	public Dictionary<string, Sprite> MB218_Source = new Dictionary<string, Sprite>();

	void Awake()
	{
		foreach (Sprite sprite in Resources.LoadAll<Sprite>("Sprites"))
		{
			Source[sprite.name] = sprite;
		}
		foreach (GameObject obj in Resources.LoadAll<GameObject>("Effects"))
		{
			GameObjectSource[obj.name] = obj;
		}
		foreach (Sprite sprite in Resources.LoadAll<Sprite>("MB218"))
		{
			MB218_Source[sprite.name] = sprite;
		}
	}
}
