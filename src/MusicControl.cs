using UnityEngine;

/// <summary>
/// Plays the clip of each soundType; clips are in enum order.
/// </summary>
public class MusicControl : MonoBehaviour {

	public AudioClip[] clips;

	private AudioSource audioSource;

	void Awake()
	{
		GameMgr.inst().musicControl=this;
		audioSource=GetComponent<AudioSource>();
	}

	public void playSound(soundType type)
	{
		audioSource.PlayOneShot(clips[(int)type]);
	}
}
