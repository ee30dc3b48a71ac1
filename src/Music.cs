/*
 * Loops the otherClip playlist when SoundSettings is 0, moving to the next clip and wrapping to
 * the first whenever one ends.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
 
public class Music : MonoBehaviour
{ 
	public AudioClip[] otherClip; 

	public static AudioSource audioS; 

	int number; 

	int sounds;

    public AudioClip specialMusic;
 
	public void Start()
	{
		audioS = GetComponent<AudioSource>();
		sounds = PlayerPrefs.GetInt("SoundSettings");
		if (sounds == 0)
		{
			audioS.enabled = true;
			number = 0; 
			audioS.clip = otherClip[number]; 
			audioS.Play();
		}
	} 
	void Update() 
	{ 
		if (audioS.enabled && !audioS.isPlaying) 
		{ 
			number++; 
			if (number >= otherClip.Length) 
			{ 
				number = 0; 
			} 
			audioS.clip = otherClip[number];  
			audioS.Play();   
		} 
	}

	public void ChangeMusic()
	{
		audioS.clip = specialMusic;
		audioS.Play();
		// Setting 10 makes the next advance reach 11, which restarts the playlist at clip 0 if it
		// has 11 or fewer clips.
		number = 10;
	}
}
