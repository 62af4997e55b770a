using UnityEngine;

namespace AUDIO {
	/// <summary>
	/// Plays the game's sounds through the AudioSource beside it.
	/// </summary>
	public class AudioManager : MonoBehaviour {
		public static AudioManager instance;

		public AudioClip uiTapSound;

		private AudioSource source;

		void Awake(){
			instance = this;
			source = GetComponent<AudioSource>();
		}

		public static void PlayUITapSound(){
			PlaySound(instance.uiTapSound, 1f);
		}

		public static void PlaySound(AudioClip clip, float volume){
			instance.source.PlayOneShot(clip, volume);
		}
	}
}
