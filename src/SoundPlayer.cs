using System.Collections.Generic;
using UnityEngine;

// A set of sounds played by name; what plays is recorded.
public class SoundPlayer
{
	public List<AudioClip> sounds { get; set; }
	// Every clip started, in order.
	public List<string> played = new List<string>();
	// Looping clips still running.
	public List<string> playing = new List<string>();

	public SoundPlayer()
	{
		sounds = new List<AudioClip>();
	}

	public AudioClip GetSound(string name)
	{
		foreach (AudioClip clip in sounds)
		{
			if (clip != null && clip.name == name)
			{
				return clip;
			}
		}
		return null;
	}

	public void PlaySound(string name)
	{
		if (GetSound(name) == null)
		{
			Debug.LogWarning("Sound not found: " + name);
			return;
		}
		played.Add(name);
	}

	public void PlaySoundLoop(string name, int loops)
	{
		if (GetSound(name) == null)
		{
			Debug.LogWarning("Sound not found: " + name);
			return;
		}
		played.Add(name);
		if (!playing.Contains(name))
		{
			playing.Add(name);
		}
	}

	public void StopSound(string name)
	{
		playing.Remove(name);
	}
}
