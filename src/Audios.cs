/*
 * Plays music and sound effects through a fixed pool of AudioSources that Init creates on a child
 * object. Slot 0 is reserved for background music and slots 1 and up for effects, so the Bgm
 * methods touch only index 0 and the effect-only loops start at 1. PlaySfx takes the first idle
 * effect slot, or reuses slot 1 when all are busy, and applies per-call options parsed by Hash.
 * Disabling a group through the enable flags stops its slots and makes later play calls set up the
 * source without starting it. Init must run before the other methods, because they index
 * AudioSources directly.
 */
using System.Collections;
using UnityEngine;

public class Audios : MonoBehaviour {


	////////// Sounds Variables //////////
	public AudioClip BGM;
	public AudioClip PingPongPlayer;
	public AudioClip PingPongEnemy;
	public AudioClip TouchTable;
	public AudioClip Lose;
	public AudioClip ManAUseForce;
	public AudioClip Herray;
	public AudioClip HomeSceneBGM;
	public AudioClip FirstEndingSceneBGM;
	public AudioClip TrueEndingSceneBGM;


	/// <summary>
	/// Index 0 is the music source and the rest are effect sources; Init replaces whatever array
	/// the inspector assigned.
	/// </summary>
	public AudioSource[] AudioSources;
	/// <summary>
	/// 16 sources give one music slot and 15 effect slots.
	/// </summary>
	int m_maxAudioCount = 16;
	bool m_sfxEnabled = true;
	bool m_bgmEnabled = true;
	float m_sfxVolume = 1.0f;
	float m_bgmVolume = 1.0f;


	public void Init () {

		GameObject go = new GameObject();
		go.name = "Audio Sources";
		go.transform.SetParent(transform, false);

		for (int i=0; i<m_maxAudioCount; ++i){
			go.AddComponent<AudioSource>();
		}
		AudioSources = go.GetComponents<AudioSource>();
		
	}

	#region Background music functions.

	/**
	 * Play the background music.
	 */
	public void PlayBgm( AudioClip audio, bool isLooping = true ) {

		AudioSource backgroundMusicSource = AudioSources[0];
		if( backgroundMusicSource != null ) {
			backgroundMusicSource.clip = audio;
			backgroundMusicSource.loop = isLooping;
			backgroundMusicSource.pitch = 1;
			backgroundMusicSource.volume = m_bgmVolume;
			// When music is disabled the clip is still assigned, so a later EnabledBgm(true)
			// starts it.
			if (m_bgmEnabled) backgroundMusicSource.Play();
		}
	}

	/**
	 * Pauses the background music.
	 */
	public void PauseBgm() {

		AudioSource backgroundMusicSource = AudioSources[0];
		if( backgroundMusicSource != null ) {
			backgroundMusicSource.Pause();
		}
	}

	/**
	 * Resumes the background music.
	 */
	public void ResumeBgm() {

		AudioSource backgroundMusicSource = AudioSources[0];
		if( backgroundMusicSource != null ) {
			backgroundMusicSource.UnPause();
		}
	}

	/**
	 * Stops the background music.
	 */
	public void StopBgm() {

		AudioSource backgroundMusicSource = AudioSources[0];
		if( backgroundMusicSource != null ) {
			backgroundMusicSource.Stop();
		}
	}

	#endregion
	#region Sound functions.

	/**
	 * Plays a sound on an available audio source.
	 */
	public void PlaySfx(AudioClip audio, params object[] options) {

		// Options come as name/value pairs, e.g. PlaySfx(clip, "volume", 0.5f, "loop", true). An
		// odd count makes Hash return null, and the Contains calls below then throw. Values are
		// unboxed, so volume, pitch and pan must be floats: passing 1 instead of 1f throws.
		Hashtable hash = Hash (options);
		AudioSource source = GetAvailableSource();
		if (source != null) {
			source.clip = audio;

			if (hash.Contains ("pitch"))
				source.pitch = (float)hash ["pitch"];
			else
				source.pitch = 1f;

			if (hash.Contains ("volume"))
				source.volume = (float)hash ["volume"];
			else
				source.volume = m_sfxVolume;

			if (hash.Contains ("loop"))
				source.loop = (bool)hash ["loop"];
			else
				source.loop = false;

			if (hash.Contains ("pan"))
				source.panStereo = (float)hash ["pan"];
			else
				source.panStereo = 0;

			if (m_sfxEnabled) source.Play ();
		}
	}

	/**
	 * Pauses a sound source.
	 */
	public void PauseSfx(AudioClip audio) {

		// Pausing is skipped while effects are disabled, since EnabledSfx(false) has already
		// stopped them.
		if (!m_sfxEnabled)
			return;

		// Finds the first slot holding this clip, including slot 0 and idle slots whose clip was
		// left assigned.
		AudioSource targetAudioSource = GetAudioSourceForClip (audio);
		if( targetAudioSource != null ) {
			targetAudioSource.Pause();
			
		}
	}
	
	/**
	 * Resumes a sound if it has been paused.
	 */
	public void ResumeSfx(AudioClip audio) {

		AudioSource targetAudioSource = GetAudioSourceForClip (audio);
		if( targetAudioSource != null ) {
			targetAudioSource.Play();
		}
	}

	/**
	 * Stops the audio source playing the given clip.
	 */
	public void StopSFX(AudioClip audio) {

		AudioSource AudioSource = GetAudioSourceForClip (audio);

		if( AudioSource != null ) {
			AudioSource.Stop();
		}
	}

	/**
	 *  Stops all the audio sources created from sound effects.
	 */
	public void StopAllSfx() {

		// Starts at 1 so the music slot keeps playing.
		for (int i=1; i<AudioSources.Length; ++i) {
			AudioSource source = AudioSources [i];
			source.Stop ();
		}
	}

	#endregion
	#region All audio control

	/**
	 * Pauses all the audio sources that have been created by playing music
	 *  and sound effects.
	 */
	public void PauseAll() {

		for (int i=0; i<AudioSources.Length; ++i) {
			AudioSource source = AudioSources [i];
			source.Pause ();
		}
	}

	/**
	 * Resumes all audio sources that were paused.
	 */
	public void ResumeAll(AudioClip audio) 
	{
		// The clip argument is not used; every slot, music included, is unpaused.
		for (int i=0; i<AudioSources.Length; ++i) {
			AudioSource source = AudioSources [i];
			source.UnPause ();
		}

	}

	/**
	 * Stops all audio sources that are playing any kind of music or sound.
	 */
	public void StopAll() {

		for (int i=0; i<AudioSources.Length; ++i) {
			AudioSource source = AudioSources [i];
			source.Stop ();
		}
	}

	#endregion

	public void SetBGMVolume(float volume)
	{
		m_bgmVolume = volume;
		AudioSource backgroundMusicSource = AudioSources[0];
		if (backgroundMusicSource != null) {
			backgroundMusicSource.volume = m_bgmVolume;
		}
	}

	public float BGMVolume()
	{
		// Reads the live source volume rather than m_bgmVolume, and returns 0 if slot 0 is gone.
		AudioSource BGMSource = AudioSources [0];
		if ( BGMSource != null) {
			return BGMSource.volume;
		}
		return 0;
	}

	public void SetSFXVolume(float volume)
	{
		m_sfxVolume = volume;

		// Applies to every effect slot now, but a "volume" option passed to PlaySfx still
		// overrides it for that one play.
		for (int i = 1; i < AudioSources.Length; ++i)
		{
			AudioSource source = AudioSources[i];
			if (source != null)
			{
				source.volume = m_sfxVolume;
			}
		}
	}

	public void EnabledBgm(bool isEnabled)
	{
		if (AudioSources == null || AudioSources.Length <= 0)
			return;

		if (isEnabled) {
			m_bgmEnabled = true;
			AudioSource source = AudioSources [0];
			source.Play ();
		} else {
			m_bgmEnabled = false;
			AudioSource source = AudioSources [0];
			source.Stop ();
		}
	}

	public void EnabledSfx(bool isEnabled)
	{
		if (isEnabled) {
			m_sfxEnabled = true;
		} else {
			m_sfxEnabled = false;
			// Enabling resumes nothing; sound starts again only on later PlaySfx calls.
			for( int i=1; i<AudioSources.Length; ++i ) {
				AudioSource source = AudioSources[i];
				source.Stop();
			}
		}
	}

	public void EnabledAll(bool isEnabled) {
		EnabledSfx (isEnabled);
		EnabledBgm (isEnabled);
	}
/// <summary>
/// Builds the option table for PlaySfx: ("pitch", 1.2f, "volume", 0.5f) gives two entries, and no
/// options give an empty table. Non-string keys become null keys, which Hashtable.Add rejects, as
/// it does repeated keys.
/// </summary>
Hashtable Hash(params object[] args){

		if( args.Length%2 == 1 ){
			return null;
		}

		Hashtable hashTable = new Hashtable(args.Length/2);
		for(int i = 0; i < args.Length; i +=2){
			hashTable.Add(args[i] as string, args[i+1]);
		}
		return hashTable;
	}

	public bool isBgmEnabled() {
		return m_bgmEnabled;
	}

	public bool isSfxEnabled() {
		return m_sfxEnabled;
	}

	AudioSource GetAvailableSource()
	{
		for (int i=1; i<AudioSources.Length; ++i) 
		{
			AudioSource source = AudioSources [i];

			if (!source.isPlaying) 
			{
				return source;
			}
		}

		// When all 15 effect slots are busy, slot 1 is reused and its current sound is cut off by
		// the new clip.
		return AudioSources [1];
	}

	AudioSource GetAudioSourceForClip(AudioClip ac) 
	{
		for (int i=0; i<AudioSources.Length; ++i) 
		{
			AudioSource source = AudioSources[i];
			if( source.clip == ac ) 
			{
				return source;
			}
		}

		return null;
		
	}

}
