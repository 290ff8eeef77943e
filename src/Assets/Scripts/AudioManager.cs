/*
 * Plays and silences the game's music and sound effects through AudioSource fields set on the
 * component and through the children of two container objects. Awake publishes the component as a
 * static instance that the other scripts call. Stopping, muting and unmuting walk every child of
 * bgmContainer or sfxContainer, so each child there needs an AudioSource. Muting sets volume to
 * zero rather than stopping, so a muted track keeps playing silently.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

	//This Audio Manager contains the references and the necessary methods to play music or sound during the game.
	//Basically, it just needs to reference the audio source, like:
	//instance.PlayMusic(musicToPlay);
	//instance.PlaySound(soundToPlay);

    public static AudioManager instance;

    /// <summary>
    /// Parent whose children are the music sources; the stop, mute and unmute music loops walk
    /// these children, not the fields below.
    /// </summary>
    public GameObject bgmContainer;
    public GameObject sfxContainer;

    public AudioSource gameplayBGM;
    public AudioSource titleBGM;
	public AudioSource gameoverBGM;

    public AudioSource hitObstacleSFX;
	public AudioSource hitCorrectBinSFX;
	public AudioSource changeLaneSFX;
	public AudioSource pressButtonSFX;
	public AudioSource countdownSFX;
	public AudioSource countdownEndSFX;
	public AudioSource bonusSFX;

    void Awake() {

        instance = this;

    }

    void Start() {
    
    }

    void Update() {
    
    }

    public void PlayMusic(AudioSource musicToPlay) {

        // Stopping every music child first means the previous track from the container does not
        // keep playing under the new one, e.g. when switching from title music to gameplay music.
        StopAllMusics();

        musicToPlay.Play();

    }

    public void PlaySound(AudioSource soundToPlay) {

        soundToPlay.Play();
    
    }

    public void StopAllMusics() {

        for(int x = 0; x < bgmContainer.transform.childCount; x++) {

            bgmContainer.transform.GetChild(x).gameObject.GetComponent<AudioSource>().Stop();

        }

    }

    public void StopAllSounds() {

        for(int x = 0; x < sfxContainer.transform.childCount; x++) {

            sfxContainer.transform.GetChild(x).gameObject.GetComponent<AudioSource>().Stop();

        }

    }

    public void MuteAllMusics() {

        for(int x = 0; x < bgmContainer.transform.childCount; x++) {

            bgmContainer.transform.GetChild(x).gameObject.GetComponent<AudioSource>().volume = 0;

        }

    }

    public void UnmuteAllMusics() {

        for(int x = 0; x < bgmContainer.transform.childCount; x++) {

            bgmContainer.transform.GetChild(x).gameObject.GetComponent<AudioSource>().volume = 1;

        }

    }

    public void MuteAllSounds() {
    
        for(int x = 0; x < sfxContainer.transform.childCount; x++) {

            sfxContainer.transform.GetChild(x).gameObject.GetComponent<AudioSource>().volume = 0;

        }

    }

    public void UnmuteAllSounds() {

        for(int x = 0; x < sfxContainer.transform.childCount; x++) {

            // The lane-change effect is restored to 0.52 instead of full volume, so unmuting keeps
            // it quieter than the other effects.
            if(sfxContainer.transform.GetChild(x).gameObject.name == "ChangeLaneSFX") {

                sfxContainer.transform.GetChild(x).gameObject.GetComponent<AudioSource>().volume = 0.52f;

            } else {

                sfxContainer.transform.GetChild(x).gameObject.GetComponent<AudioSource>().volume = 1;
            
            }

        }

    }


    public void SetPitch (AudioSource sound, float pitch ) {
		
		// Caps the pitch at 1.2 with no lower bound: 1.25 becomes 1.2, while 0.8 is applied
		// unchanged.
		if(pitch <= 1.2f) {

			sound.pitch = pitch;

		} else {

			sound.pitch = 1.2f;

		}

	}

	/// <summary>
	/// Relative step on the current pitch, still capped by SetPitch; Obstacle calls it once per
	/// passed obstacle.
	/// </summary>
	public void AddPitch (AudioSource sound, float pitch) {

		SetPitch(sound, sound.pitch + pitch);

	}

}
