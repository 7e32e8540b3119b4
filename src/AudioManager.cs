/*
 * Plays background music with crossfades between two audio sources, and plays sound effects.
 * Startup gives the two music sources their active and inactive roles and applies the player's
 * mute settings; later "PLAYER_SETTING_UPDATED" messages reapply them. PlayMusic starts the new
 * clip on the inactive source, then either crossfades through iTween callbacks or swaps at once.
 * FadeComplete stops the old source and swaps the roles, so the active source ends up as the one
 * playing. Pausing the app silences the active source, and resuming fades it back in after a
 * delay, with _appResuming blocking re-entry until that fade ends.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Tyrant/Managers/Audio Manager")]
public class AudioManager : GameManager
{
	public AudioSource musicSource;
	public AudioSource musicSource2;
	public AudioSource soundfxSource;
	
	public AudioClip[] SoundBank;
	public AudioClip DefaultSound;
	
	public string BGMusic;
	public string BGCombat;
	public string BGBoss;

	protected AudioSource _activeMusicSource;
	protected AudioSource _inactiveMusicSource;

	protected bool _appResuming;
	public float MusicCrossFadeTime = 2f;

	public bool MusicMuted
	{
		// Reads true only when both sources are muted; the setter mutes both, so a crossfade in
		// progress stays muted or unmuted as a whole.
		get { return musicSource.mute && musicSource2.mute; }
		set
		{
			musicSource.mute = value;
			musicSource2.mute = value;
		}
	}

	public bool SoundMuted
	{
		get { return soundfxSource.mute; }
		set { soundfxSource.mute = value; }
	}

	public override void Startup()
	{
		Messenger.AddListener("PLAYER_SETTING_UPDATED", OnPlayerSettingUpdated);
		
		// PlayMusic, the fades, StopMusic and PauseMusic all use these two fields, so the roles
		// must be set before any of them runs.
		_activeMusicSource = musicSource;
		_inactiveMusicSource = musicSource2;
		
		OnPlayerSettingUpdated();

		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		Messenger.RemoveListener("PLAYER_SETTING_UPDATED", OnPlayerSettingUpdated);

		_status = TManagerStatus.Shutdown;
	}

	void OnPlayerSettingUpdated()
	{
		// The settings hold "enabled" flags, so mute is their negation.
		SoundMuted = !Managers.Player.SoundSetting;
		MusicMuted = !Managers.Player.MusicSetting;
	}

	void OnApplicationPause(bool paused)
	{
		// _appResuming stays true until FadeResumeComplete, so a pause or resume that arrives
		// during the resume fade is ignored and the volume is left alone.
		if (_appResuming || _activeMusicSource == null)
		{
			return;
		}

		if (paused)
		{
			_activeMusicSource.volume = 0f;
		}
		else
		{
			_appResuming = true;
			DoResumeFade();
		}
	}

	void DoResumeFade()
	{
		if (_activeMusicSource == null)
		{
			_appResuming = false;
			return;
		}

		_activeMusicSource.volume = 0f;

		// iTween calls the "onupdate" and "oncomplete" methods on this object by name, so renaming
		// FadeResumeCallBack or FadeResumeComplete breaks the fade. The volume stays at 0, then
		// waits 1.8 seconds and rises from 0.1 to 1 over MusicCrossFadeTime.
		Hashtable htArgs = new Hashtable();
		htArgs.Add("from", 0.1f);
		htArgs.Add("to", 1f);
		htArgs.Add("delay", 1.8f);
		htArgs.Add("time", MusicCrossFadeTime);
		htArgs.Add("onupdate", "FadeResumeCallBack");
		htArgs.Add("oncomplete", "FadeResumeComplete");

		iTween.ValueTo(this.gameObject, htArgs);
	}

	void FadeResumeCallBack(float newValue)
	{
		_activeMusicSource.volume = newValue;
	}

	void FadeResumeComplete()
	{
		_appResuming = false;
	}
	
	public void MuteAll()
	{
		MusicMuted = true;
		SoundMuted = true;
	}
	
	public void PlayBossMusic()
	{
		PlayMusic(BGBoss);
	}
	
	public void PlayCombatMusic()
	{
		PlayMusic(BGCombat);
	}
	
	public void PlayDefaultMusic()
	{
		PlayMusic(BGMusic);
	}
	
	public void PlayMusic(string clipname)
	{
		// Loads from Resources under Audio/Music, so BGCombat set to "Battle" loads
		// "Audio/Music/Battle".
		PlayMusic(Resources.Load("Audio/Music/" + clipname) as AudioClip);
	}
	
	public void PlayMusic(AudioClip clip)
	{
		if (musicSource == null)
		{
			Debug.LogError("music source not set");
			return;
		}

		// Skips a clip that either source is already playing, so calling PlayCombatMusic twice,
		// even mid-fade, does not restart it.
		if ((_activeMusicSource.clip == clip && _activeMusicSource.isPlaying) ||
			(_inactiveMusicSource.clip == clip && _inactiveMusicSource.isPlaying))
		{
			return;
		}

		_inactiveMusicSource.clip = clip;
		_inactiveMusicSource.Play();

		// When nothing is playing there is nothing to fade from, so the new source goes to full
		// volume and FadeComplete swaps the roles at once.
		if (_activeMusicSource.isPlaying)
		{
			DoFade();
		}
		else
		{
			_inactiveMusicSource.volume = 1f;
			FadeComplete();
		}
	}

	public void DoFade()
	{
		// FadeCallBack sets the new source to v and the old one to 1 - v, so the two volumes
		// always add to 1; at v = 0.4 they are 0.4 and 0.6.
		_inactiveMusicSource.volume = 0f;

		Hashtable htArgs = new Hashtable();
		htArgs.Add("from", 0.1f);
		htArgs.Add("to", 1f);
		htArgs.Add("time", MusicCrossFadeTime);
		htArgs.Add("onupdate", "FadeCallBack");
		htArgs.Add("oncomplete", "FadeComplete");

		iTween.ValueTo(this.gameObject, htArgs);
	}

	void FadeCallBack(float newValue)
	{
		_inactiveMusicSource.volume = newValue;
		_activeMusicSource.volume = 1f - newValue;
	}

	void FadeComplete()
	{
		// After the swap, the inactive field points at the stopped source, which is ready for the
		// next PlayMusic.
		_activeMusicSource.Stop();

		AudioSource temp = _inactiveMusicSource;
		_inactiveMusicSource = _activeMusicSource;
		_activeMusicSource = temp;
	}
	
	public void StopMusic()
	{
		_activeMusicSource.Stop();
	}
	
	public void PauseMusic()
	{
		_activeMusicSource.Pause();
	}
	
	public void PlaySound(AudioClip clip)
	{
		PlaySound(clip, true);
	}
	
	public void PlaySound(AudioClip clip, bool playDefault)
	{
		// PlaySoundDefault returns early when DefaultSound is null, and a non-null DefaultSound
		// comes back here as a clip, so this cannot recurse twice.
		if (clip == null && playDefault)
		{
			PlaySoundDefault();
		}
		
		// The shared source is used only while idle. Overlapping sounds go to PlayClipAtPoint,
		// which does not play through soundfxSource, so that branch checks SoundMuted itself.
		if (soundfxSource != null &&
			!soundfxSource.isPlaying)
		{
			soundfxSource.clip = clip;
			soundfxSource.Play();
		}
		// else treated as one off sound clips
		else if (clip != null && !SoundMuted)
		{
			AudioSource.PlayClipAtPoint(clip, Vector3.zero);
		}
	}
	
	public void PlaySound(string clipName)
	{
		PlaySound(clipName, true);
	}
	
	public void PlaySound(string clipName, bool playDefault)
	{
		AudioClip clip = null;
		
		for (int i = 0; i < SoundBank.Length; i++)
		{
			// The match ignores case and accepts either the exact name or a clipName that starts
			// with the bank name. The loop does not break, so the last match wins: with "hit" and
			// "hit_big" in the bank, "hit_big_02" matches both and takes whichever comes later. No
			// match leaves clip null, which leads to the default sound.
			if (SoundBank[i].name.ToLower() == clipName.ToLower() ||
				clipName.ToLower().StartsWith(SoundBank[i].name.ToLower()))
			{
				clip = SoundBank[i];
			}
		}
	
		PlaySound(clip, playDefault);
	}
	
	public void PlaySoundDefault()
	{
		if(DefaultSound == null)
		{
			return;
		}
		
		PlaySound(DefaultSound);
	}
}
