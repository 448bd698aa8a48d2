using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays a named clip of its list on its AudioSource.
/// </summary>
public class SoundController : MonoBehaviour {
	public static SoundController Instance;
	public AudioSource Source;
	public List<AudioClip> Clips = new List<AudioClip>();

	void Awake() {
		Instance = this;
	}

	public void PlaySound(string name) {
		AudioClip clip = Clips.Find(c => c.name == name);
		if (clip != null) {
			Source.PlayOneShot(clip);
		} else {
			LogController.Log("Sound not found: " + name, LogController.LogType.Warning);
		}
	}
}
