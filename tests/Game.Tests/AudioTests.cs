/*
 * Both tests boot home and drive the AudioManager that the boot leaves behind, checking its two
 * music sources, the sound effect source and the mute flags right after each call or after one
 * 0.05 second frame.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Music and sound on the boot scene's audio sources, as the boot leaves them.
/// </summary>
public class AudioTests
{
	[Fact]
	public void StopAndPauseActOnTheTrackTheCrossfadeLeftPlaying()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.BootHome(server);
			AudioManager audio = Managers.Audio;
			AudioClip home = new AudioClip { name = "home" };
			AudioClip battle = new AudioClip { name = "battle" };
			// Home then battle, a frame apart, ends with battle on the second source at full
			// volume and the first stopped; Pause and Stop are then checked against that state.
			audio.PlayMusic(home);
			Engine.Step(0.05f);
			audio.PlayMusic(battle);
			Engine.Step(0.05f);
			Assert.Same(battle, audio.musicSource2.clip);
			Assert.True(audio.musicSource2.isPlaying);
			Assert.False(audio.musicSource.isPlaying);
			Assert.Equal(1f, audio.musicSource2.volume);

			audio.PauseMusic();
			Assert.False(audio.musicSource2.isPlaying);
			audio.PlayMusic(home);
			Engine.Step(0.05f);
			audio.PlayMusic(battle);
			Engine.Step(0.05f);
			// Stop after another crossfade silences both sources, whichever of them holds the
			// current track.
			audio.StopMusic();
			Assert.False(audio.musicSource.isPlaying || audio.musicSource2.isPlaying);
			// Playing after a stop starts at once at full volume on one of the sources, with no
			// frame stepped.
			audio.PlayMusic(home);
			AudioSource playing = audio.musicSource.isPlaying ? audio.musicSource : audio.musicSource2;
			Assert.Same(home, playing.clip);
			Assert.Equal(1f, playing.volume);
		});
	}

	[Fact]
	public void SettingsMuteAndTheSoundBankMatchesByPrefix()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.BootHome(server);
			AudioManager audio = Managers.Audio;
			AudioClip hit = new AudioClip { name = "Hit" };
			audio.SoundBank = new[] { new AudioClip { name = "click" }, hit };
			// The bank is matched by prefix without regard to case, so hit_big plays the clip
			// named Hit.
			audio.PlaySound("hit_big");
			Assert.Same(hit, audio.soundfxSource.clip);
			Assert.True(audio.soundfxSource.isPlaying);

			// Turning music off mutes music only; MuteAll mutes both, even with the music setting
			// back on.
			Managers.Player.MusicSetting = false;
			Assert.True(audio.MusicMuted);
			Assert.False(audio.SoundMuted);
			Managers.Player.MusicSetting = true;
			audio.MuteAll();
			Assert.True(audio.MusicMuted && audio.SoundMuted);
		});
	}
}
