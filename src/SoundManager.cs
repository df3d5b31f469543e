using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the clips of Resources/Sounds by name, each on an AudioSource of its own on this object
/// (a stopped one is used again). The first instance is kept across scenes; later copies destroy
/// themselves.
/// </summary>
public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
	/// <summary>
	/// Whether the device vibrates (CutScene VIBRATE, MyCharacterController.Dead).
	/// </summary>
	public bool isVibrate = true;

	private List<AudioSource> sources = new List<AudioSource> ();
	private List<AudioSource> bgmSources = new List<AudioSource> ();
	private List<VolumeFade> fades = new List<VolumeFade> ();

	/// <summary>
	/// A source's volume going to another over time; isStop stops it at the end.
	/// </summary>
	private class VolumeFade
	{
		public AudioSource source;
		public float from;
		public float to;
		public float time;
		public float elapsedTime;
		public bool isStop;
	}

	void Awake ()
	{
		//既に存在している場合は自身を消す
		if (this != Instance) {
			Destroy (gameObject);
			return;
		}
		//シーンを遷移しても存在し続ける
		DontDestroyOnLoad (gameObject);
	}

	void Update ()
	{
		for (int i = fades.Count - 1; i >= 0; i--) {
			VolumeFade fade = fades [i];
			fade.elapsedTime += Time.deltaTime;
			if (fade.elapsedTime < fade.time) {
				fade.source.volume = fade.from + (fade.to - fade.from) * fade.elapsedTime / fade.time;
				continue;
			}
			fade.source.volume = fade.to;
			fades.RemoveAt (i);
			if (fade.isStop) {
				fade.source.Stop ();
				Debug.Log ("Stop " + fade.source.clip.name);
			}
		}
	}

	public void PlaySE (string name)
	{
		Debug.Log ("SE " + name);
		Play (name, false, false, 1f);
	}

	/// <summary>
	/// A BGM already playing is left playing.
	/// </summary>
	public void PlayBGM (string name, bool loop)
	{
		if (IsPlayingBGM (name)) {
			return;
		}
		Debug.Log ("BGM " + name);
		Play (name, true, loop, 1f);
	}

	/// <summary>
	/// A BGM started at volume 0 and raised to volume over fadeTime seconds when isFade is true; one
	/// already playing is left playing.
	/// </summary>
	public void PlayFadeBGM (string name, bool loop, bool isFade, float fadeTime, float volume)
	{
		if (IsPlayingBGM (name)) {
			return;
		}
		if (!isFade) {
			Debug.Log ("BGM " + name);
			Play (name, true, loop, volume);
			return;
		}
		Debug.Log ("BGM " + name + " fade in " + fadeTime + "s");
		StartFade (Play (name, true, loop, 0f), volume, fadeTime, false);
	}

	/// <summary>
	/// Stops every source playing the clip.
	/// </summary>
	public void Stop (string name)
	{
		Debug.Log ("Stop " + name);
		foreach (AudioSource source in Playing (name)) {
			fades.RemoveAll (fade => fade.source == source);
			source.Stop ();
		}
	}

	/// <summary>
	/// When isFade is true, lowers the clip's volume to 0 over fadeTime seconds, then stops it.
	/// </summary>
	public void Stop (string name, bool isFade, float fadeTime)
	{
		if (!isFade) {
			Stop (name);
			return;
		}
		Debug.Log ("Stop " + name + " fade out " + fadeTime + "s");
		foreach (AudioSource source in Playing (name)) {
			StartFade (source, 0f, fadeTime, true);
		}
	}

	/// <summary>
	/// Stops the clip on obj's own AudioSource.
	/// </summary>
	public void Stop (GameObject obj, string name)
	{
		Debug.Log ("Stop " + name + " on " + obj.name);
		AudioSource source = obj.GetComponent<AudioSource> ();
		if (source != null && source.clip != null && source.clip.name == name) {
			source.Stop ();
		}
	}

	public void SetVolume (string name, float volume)
	{
		Debug.Log ("Volume " + name + " " + volume);
		foreach (AudioSource source in Playing (name)) {
			fades.RemoveAll (fade => fade.source == source);
			source.volume = volume;
		}
	}

	public void StopAllBGM ()
	{
		Debug.Log ("Stop all BGM");
		foreach (AudioSource source in bgmSources) {
			fades.RemoveAll (fade => fade.source == source);
			source.Stop ();
		}
		bgmSources.Clear ();
	}

	private AudioSource Play (string name, bool isBGM, bool loop, float volume)
	{
		AudioSource source = sources.Find (s => !s.isPlaying);
		if (source == null) {
			source = gameObject.AddComponent<AudioSource> ();
			sources.Add (source);
		}
		fades.RemoveAll (fade => fade.source == source);
		bgmSources.Remove (source);
		if (isBGM) {
			bgmSources.Add (source);
		}
		source.clip = Resources.Load ("Sounds/" + name) as AudioClip;
		source.loop = loop;
		source.volume = volume;
		source.Play ();
		return source;
	}

	private void StartFade (AudioSource source, float volume, float time, bool isStop)
	{
		fades.RemoveAll (fade => fade.source == source);
		VolumeFade volumeFade = new VolumeFade ();
		volumeFade.source = source;
		volumeFade.from = source.volume;
		volumeFade.to = volume;
		volumeFade.time = time;
		volumeFade.isStop = isStop;
		fades.Add (volumeFade);
	}

	private bool IsPlayingBGM (string name)
	{
		return Playing (name).Exists (bgmSources.Contains);
	}

	private List<AudioSource> Playing (string name)
	{
		return sources.FindAll (source => source.isPlaying && source.clip != null && source.clip.name == name);
	}
}
