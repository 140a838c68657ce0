/*
 * Plays clips from clipList by adding a new AudioSource to this object for each request, and plays
 * nothing while GameData.current.mute is set. Instance finds the first AudioManager in the scene
 * on first use and caches it. The AudioType and SoundName overloads cast to an int index and pass
 * it to Play(int, ...). The static string overload first returns an attached source whose clip has
 * that name, and otherwise plays the clip with that name. Start keeps the object alive across
 * scene loads.
 */
using UnityEngine;
using System.Collections.Generic;


public class AudioManager : MonoBehaviour
{
	/// <summary>
	/// Sounds of the interface, by their index in clipList.
	/// </summary>
	public enum AudioType
	{
		Click = 1,
		Tap = 2,
		BailiffPurchas = 6
	}

	public List<AudioClip> clipList = new List<AudioClip>();

	static AudioManager _instance = null;
	protected AudioManager () {
		AudioManager._instance = null;
	}

	public static AudioManager Instance {
		get {
			if (_instance == null) {
				_instance = GameObject.FindObjectOfType<AudioManager> ();
			}
			return _instance;
		}
	}

	void Start () {
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Returns null when muted. With isDestroy the source removes itself after clip length plus
	/// delay (a 2 s clip with a 0.5 s delay goes at 2.5 s); without it, the source stays on this
	/// object.
	/// </summary>
	public AudioSource Play(int id, bool isDestroy = true, float delay = 0f)
	{
		AudioSource result = null;
		if (!GameData.current.mute)
		{
			// add and setup source
			result = gameObject.AddComponent<AudioSource>();
			result.clip = clipList[id];
			if (delay == 0f)
				result.Play();
			else
				result.PlayDelayed(delay);
			
			// destroy source if needs
			if (isDestroy)
				GameObject.Destroy(result, result.clip.length + delay);
		}
		return result;
	}

	public AudioSource Play(AudioType type, bool isDestroy, float delay = 0f)
	{
		return Play((int)type, isDestroy, delay);
	}

	public AudioSource Play(SoundName name, bool isDestroy = true, float delay = 0f)
	{
		return Play((int)name, isDestroy, delay);
	}

	public static AudioSource Play(string name, bool isDestroy = true)
	{
		// A source already attached for this clip is returned as it is, without being started
		// again.
		AudioSource s = (new List<AudioSource>(Instance.GetComponents<AudioSource>())).Find (x => x.clip.name == name);

		return s != null ?
			s :
			Instance.Play (Instance.clipList.FindIndex(x => x.name == name),isDestroy);
	}
}
