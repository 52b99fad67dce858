/*
 * Plays named sound effects, loading each clip from Resources on first use and caching it by name.
 * Awake has to run before any play method, since it sets the static me that callers reach this
 * object through and the AudioSource that every clip plays on.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each method plays its own clip (Resources "Sounds/" + its name) once on this object's AudioSource,
/// which also carries the BGM.
/// </summary>
public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// Each Awake overwrites this, so if two SoundManagers exist, the one woken last is kept.
	/// </summary>
	public static SoundManager me;

	AudioSource source;
	Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

	void Awake()
	{
		me = this;
		source = GetComponent<AudioSource>();
		// Adds an AudioSource when the object has none, so the object needs no source set up
		// beforehand.
		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
		}
	}

	void PlayClip(string name)
	{
		AudioClip clip;
		// Whatever Resources.Load returns is cached, null included, so each name is loaded at most
		// once.
		if (!clips.TryGetValue(name, out clip))
		{
			clip = Resources.Load<AudioClip>("Sounds/" + name);
			clips[name] = clip;
		}
		// PlayOneShot layers the clip over what the source is already playing instead of swapping
		// its clip, so an effect doesn't stop the music.
		source.PlayOneShot(clip);
	}

	/// <summary>
	/// Each wrapper passes its own name as the clip name, so the file under Resources/Sounds must
	/// be spelled exactly like it.
	/// </summary>
	public void Bulletblock() { PlayClip("Bulletblock"); }
	public void DamagedBox() { PlayClip("DamagedBox"); }
	public void EnemyFire() { PlayClip("EnemyFire"); }
	public void Fire() { PlayClip("Fire"); }
	public void Fire1() { PlayClip("Fire1"); }
	public void Getbullet() { PlayClip("Getbullet"); }
	public void Goalin() { PlayClip("Goalin"); }
	public void P1RocketReload() { PlayClip("P1RocketReload"); }
	public void P2RocketReload() { PlayClip("P2RocketReload"); }
	public void RoundResult() { PlayClip("RoundResult"); }
	public void Shiled() { PlayClip("Shiled"); }
	public void TH2Bossfire() { PlayClip("TH2Bossfire"); }
	public void TH2CubeDrop1() { PlayClip("TH2CubeDrop1"); }
	public void TH2CubeDrop2() { PlayClip("TH2CubeDrop2"); }
	public void UnenableElecHole() { PlayClip("UnenableElecHole"); }
	public void WarpUp() { PlayClip("WarpUp"); }
}
