/*
 * Exercises the sound layer through the persistent SoundManager singleton. kSoundPlayer, PSPlayer
 * and MuteApplier components are added to inactive objects, so their fields are set before Awake
 * runs. The host is then stepped frame by frame, and the AudioSource components on the manager are
 * inspected to see which clips play, loop or are muted. Sounds are named by sound table id and
 * matched through the clip file name that the table gives. SceneMusicTests checks that the title
 * and lobby scenes each start their music once and that reloading the scene keeps the same music
 * going.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests : EngineTest
{
	/// <summary>
	/// Sound table ids used below. Playing() finds their clips through the table, and a few asserts
	/// write the clip name out directly.
	/// </summary>
	const uint TitleBgm = 1, LobbyBgm = 2, Button = 101, Reward = 102;

	static SoundManager Sound { get { return kSingletonPersistent<SoundManager>.Instance; } }

	static int PlayingSources(string clipName)
	{
		// Counts every source on the manager that is playing the clip, so a sound started twice
		// shows as 2 rather than true.
		return Sound.GetComponents<AudioSource>().Count(s => s.isPlaying && s.clip.name == clipName);
	}

	static bool Playing(uint soundTableId)
	{
		// Looks the id up in the sound table and compares its FileName with the clip names of the
		// playing sources.
		return PlayingSources(TableManager.SafeInstance.sound.GetData(soundTableId).FileName) > 0;
	}

	// An inactive object whose components get their fields before Awake, as a prefab would give them.
	static T AddPlayer<T>(GameObject go, System.Action<T> setup) where T : Component
	{
		// Components added to an inactive object get no Awake or OnEnable until the object is
		// activated. Callers must therefore keep it inactive until setup returns.
		T c = go.AddComponent<T>();
		setup(c);
		return c;
	}

	static kSoundPlayer Player(string name, SoundManager.PlayType type, uint id, bool startPlay)
	{
		var go = new GameObject(name);
		// Deactivated first so Awake sees the play type, table id and startPlay. Activating runs
		// Awake and OnEnable, and Start follows on the next step.
		go.SetActive(false);
		var player = AddPlayer<kSoundPlayer>(go, p => { p.playType = type; p.soundTableId = (int)id; p.startPlay = startPlay; });
		go.SetActive(true);
		return player;
	}

	[Fact]
	public void SoundPlayer_PlaysOnStartAndStopsWhatItStartedOnDestroy()
	{
		kSoundPlayer title = Player("TitleBgm", SoundManager.PlayType.BGM, TitleBgm, true);
		kSoundPlayer button = Player("Button", SoundManager.PlayType.Sound, Button, true);
		kSoundPlayer reward = Player("Reward", SoundManager.PlayType.EndSound, Reward, false);
		// Start runs on this step: the two startPlay players begin, while the end sound waits for
		// PlaySound.
		Host.Step();
		Assert.True(Playing(TitleBgm));
		Assert.True(Playing(Button));
		Assert.False(Playing(Reward));

		// A second BGM takes over; the first player's teardown must not stop it.
		kSoundPlayer lobby = Player("LobbyBgm", SoundManager.PlayType.BGM, LobbyBgm, true);
		Host.Step();
		// The lobby player takes the single BGM channel, so the title clip is no longer playing.
		Assert.False(Playing(TitleBgm));
		Object.Destroy(title.gameObject);
		// Destroying the button player stops the sound it started.
		Object.Destroy(button.gameObject);
		Host.Step();
		Assert.True(Playing(LobbyBgm));
		Assert.False(Playing(Button));

		// An end sound outlives the object that played it.
		reward.PlaySound();
		Object.Destroy(reward.gameObject);
		Host.Step();
		Assert.True(Playing(Reward));
		Object.Destroy(lobby.gameObject);
		// The music stops on the frame after, unless something plays it again.
		Host.Step();
		Host.Step();
		Assert.False(Playing(LobbyBgm));
	}

	[Fact]
	public void SoundPlayer_DelayedPlayIgnoresRepeatsWhilePending()
	{
		// PlaySound is called three times during the 0.2 s delay, one of them a frame later, and
		// nothing plays yet.
		kSoundPlayer button = Player("Button", SoundManager.PlayType.Sound, Button, false);
		button.delayPlay = true;
		button.delayTime = 0.2f;
		button.PlaySound();
		button.PlaySound();
		Host.Step();
		button.PlaySound();
		Assert.False(Playing(Button));

		Host.RunFor(0.25f);
		// Exactly one source plays the button clip, so the repeats were dropped rather than
		// queued.
		Assert.Equal(1, PlayingSources("sfx_button"));
		// Sound clips are 0.5 s long and do not loop.
		Host.RunFor(0.6f);
		Assert.False(Playing(Button));
	}

	[Fact]
	public void PSPlayer_PlaysAndStopsItsParticlesAndSounds()
	{
		var go = new GameObject("Effect");
		go.SetActive(false);
		go.AddComponent<ParticleSystem>();
		// The sound player is set to start and loop, but PSPlayer on the same inactive object
		// keeps it from starting by itself.
		AddPlayer<kSoundPlayer>(go, p => { p.soundTableId = (int)Button; p.startPlay = true; p.loop = true; });
		PSPlayer fx = go.AddComponent<PSPlayer>();
		go.SetActive(true);
		Host.Step();
		// PSPlayer takes the sound over: it does not start by itself.
		Assert.False(Playing(Button));

		fx.Stop();
		Assert.False(fx.IsPlaying());
		// Deactivated after Stop, so Play has to activate the object again as well as start it.
		go.SetActive(false);

		fx.Play();
		Assert.True(go.activeSelf);
		Assert.True(fx.IsPlaying());
		Assert.True(Playing(Button));
		// The sound still plays after 1 s, past the 0.5 s clip length, because it loops.
		Host.RunFor(1f);
		Assert.True(Playing(Button));

		fx.Stop();
		Assert.False(fx.IsPlaying());
		// Stop ends the particles and the looping sound together.
		Assert.False(Playing(Button));
	}

	[Fact]
	public void MuteApplier_FollowsTheSettingOfItsTypeWhilePlaying()
	{
		// With BGM muted and sound unmuted, each MuteApplier reads the setting for its own type as
		// its object is activated.
		Global.accountPrefs.IsBGMMute = true;
		Global.accountPrefs.IsSoundMute = false;
		var music = new GameObject("Music");
		music.SetActive(false);
		AudioSource musicSource = music.AddComponent<AudioSource>();
		AddPlayer<MuteApplier>(music, m => m.soundType = SoundManager.PlayType.BGM);
		var effect = new GameObject("Effect");
		effect.SetActive(false);
		AudioSource effectSource = effect.AddComponent<AudioSource>();
		// An EndSound applier follows the sound setting, not the BGM one, as its mute flips with
		// IsSoundMute below.
		AddPlayer<MuteApplier>(effect, m => m.soundType = SoundManager.PlayType.EndSound);
		music.SetActive(true);
		effect.SetActive(true);
		Assert.True(musicSource.mute);
		Assert.False(effectSource.mute);

		musicSource.clip = Resources.Load<AudioClip>("Sound/bgm_title");
		musicSource.loop = true;
		musicSource.Play();
		// The settings are swapped while the music plays. The change is picked up on the next
		// step, and playback does not stop.
		Global.accountPrefs.IsBGMMute = false;
		Global.accountPrefs.IsSoundMute = true;
		Host.Step();
		Assert.True(musicSource.isPlaying);
		Assert.False(musicSource.mute);
		Assert.True(effectSource.mute);
	}

	[Fact]
	public void SoundManager_MutesByTypeAndKeepsOneBgm()
	{
		// Sound is muted before anything plays, so the looping button sound starts muted while BGM
		// is unaffected.
		Global.accountPrefs.IsSoundMute = true;
		Sound.PlaySound(Button, true, SoundManager.PlayType.Sound, 1f, 1f);
		Sound.PlayBGM(TitleBgm, 0.5f, 1f);
		// BGM asked for through PlaySound still goes to the single BGM channel.
		Sound.PlaySound(LobbyBgm, false, SoundManager.PlayType.BGM, 0.5f, 1f);
		Host.Step();
		AudioSource[] sources = Sound.GetComponents<AudioSource>();
		// Two sources play: the button loop and one BGM. The lobby request, made last, wins over
		// the title request.
		Assert.Equal(2, sources.Count(s => s.isPlaying));
		Assert.False(Playing(TitleBgm));
		Assert.True(sources.Single(s => s.isPlaying && s.loop && s.clip.name == "sfx_button").mute);
		Assert.False(sources.Single(s => s.isPlaying && s.clip.name == "bgm_lobby").mute);

		// Replaying the playing BGM does not restart it; stopping another id leaves it alone.
		Host.RunFor(0.3f);
		AudioSource bgm = sources.Single(s => s.isPlaying && s.clip.name == "bgm_lobby");
		// The time is read in the same frame as the two calls, so a restart would show up as a
		// changed time.
		float time = bgm.time;
		Sound.PlayBGM(LobbyBgm, 0.5f, 1f);
		Sound.StopBGM(TitleBgm, false);
		Assert.Equal(time, bgm.time);
		Assert.True(bgm.isPlaying);

		// Unmuting reaches the loop that is already playing on the next step.
		Global.accountPrefs.IsSoundMute = false;
		Host.Step();
		Assert.False(sources.Single(s => s.loop && s.clip.name == "sfx_button").mute);

		// A fading stop lowers the volume before it stops.
		Sound.StopBGM(LobbyBgm, true);
		// 0.25 s into the fading stop, the volume has fallen from 0.5 to between 0.01 and 0.4. 0.3
		// s later the source has stopped.
		Host.RunFor(0.25f);
		Assert.True(bgm.isPlaying);
		Assert.InRange(bgm.volume, 0.01f, 0.4f);
		Host.RunFor(0.3f);
		Assert.False(bgm.isPlaying);
	}
}

public class SceneMusicTests : LobbySceneTest
{
	[Fact]
	public void TitleAndLobbyPlayTheirMusicAndTheSameMusicGoesOnOverASceneChange()
	{
		// The prefix keeps only messages naming a bgm clip. Substring(13) drops "[Audio] play "
		// and leaves the clip name, for example "bgm_title".
		var played = new System.Collections.Generic.List<string>();
		Application.logMessageReceived += (text, stack, type) => { if (text.StartsWith("[Audio] play bgm")) played.Add(text.Substring(13)); };
		Scenes.RegisterAll();
		SceneManager.LoadScene("Title");
		Host.RunFor(0.5f);
		OpenLobby();
		Host.RunFor(0.5f);
		AudioSource music = kSingletonPersistent<SoundManager>.Instance.GetComponents<AudioSource>().Single(s => s.isPlaying);
		float time = music.time;
		// After Reload the same source keeps playing past its earlier time, and the log still
		// holds only the two plays.
		Reload();
		Assert.True(music.isPlaying && music.time > time);
		Assert.Equal(new[] { "bgm_title", "bgm_lobby" }, played);
	}
}
