/*
 * Plays a random clip at a slightly varied pitch when this object collides hard enough, unless
 * sound is turned off.
 */
using UnityEngine;

public class BallAudio : MonoBehaviour {

	AudioSource source;
	public AudioClip[] audioclips;
	int sounds;
	// Use this for initialization
	void Start () {
		source = GetComponent <AudioSource>();
		sounds = PlayerPrefs.GetInt("SoundSettings");
		}
	void OnCollisionEnter2D(Collision2D other)
    {
		// Sound plays only when SoundSettings is 0, and the value is read once in Start.
		if (sounds == 0)
		{
			if (other.relativeVelocity.magnitude > 5 && gameObject)
			{
				source.clip = audioclips[Random.Range(0, audioclips.Length)];
				source.pitch = Random.Range(0.9f, 1.1f);
				source.Play();
			}
		}
	}
}
