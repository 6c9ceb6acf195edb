// Stands in for the third-party audio toolkit's AudioController and AudioObject: it keeps what plays
// (ids, the current music, the mute flag) and makes no sound.
using System.Collections.Generic;
using UnityEngine;

public static class AudioController
{
	internal static readonly HashSet<string> playing = new HashSet<string>();
	static AudioObject music;

	public static AudioObject Play(string id) { playing.Add(id); return new AudioObject(id); }
	public static bool IsPlaying(string id) { return playing.Contains(id); }
	public static AudioObject GetCurrentMusic() { return music; }

	public static void Stop(string id)
	{
		playing.Remove(id);
		if (music != null && music.id == id) music = null;
	}

	public static AudioObject PlayMusic(string id)
	{
		if (music != null) playing.Remove(music.id);
		music = new AudioObject(id);
		playing.Add(id);
		Debug.Log("Music " + id + " playing");
		return music;
	}

	public static void MuteSound(bool mute)
	{
		Debug.Log(mute ? "Sound muted" : "Sound unmuted");
	}
}

public class AudioObject
{
	internal readonly string id;
	bool paused;

	internal AudioObject(string id) { this.id = id; }

	public bool IsPaused(bool returnTrueIfStillFadingOut = true) { return paused; }

	public void Pause()
	{
		paused = true;
		AudioController.playing.Remove(id);
		if (AudioController.GetCurrentMusic() == this) Debug.Log("Music " + id + " paused");
	}

	public void Play(float delay = 0)
	{
		paused = false;
		AudioController.playing.Add(id);
		if (AudioController.GetCurrentMusic() == this) Debug.Log("Music " + id + " playing");
	}
}
