/*
 * Tests that drive the menu scenes through the simulated Engine, one scenario per test. Each test
 * builds its scene from the helpers below, advances time with Engine.Frame or RunSeconds, feeds
 * input with Tap, Press, Release or Drag, and then asserts on the loaded level name, the
 * localization language, audio source state or object state. Audio objects come from a single
 * AudioClips component that Sounds fills and that AudioManager looks names up in. Mute state is
 * reached through static AudioManager calls, so Dispose clears it between tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests : TestWorld
{
	/// <summary>
	/// Unmutes both tags before the base teardown, because the checkbox tests mute through the
	/// static AudioManager and would otherwise carry that muting into the next test.
	/// </summary>
	public override void Dispose()
	{
		AudioManager.Unmute(AudioTag.Effect);
		AudioManager.Unmute(AudioTag.Music);
		base.Dispose();
	}

	// ---- what the scenes hold ----

	// The camera taps go through, and the TouchEventHandler that turns them into gestures.
	static Camera Ui()
	{
		// The camera is captured inside the build callback and returned. Its MainCamera tag lets
		// Unity's Camera.main find it.
		Camera cam = null;
		Engine.Build("Main Camera", g => { g.tag = "MainCamera"; cam = g.AddComponent<Camera>(); });
		Make<TouchEventHandler>("TouchEventHandler");
		return cam;
	}

	// A tappable object (UI layer) at x, its scripts added by wire.
	static GameObject Button(string name, float x, Action<GameObject> wire)
	{
		return Engine.Build(name, g =>
		{
			// Layer 5 is Unity's built-in UI layer. The collider gives the tap raycast something
			// to hit, and the positive z keeps the object at depth in front of the camera.
			g.layer = 5;
			g.transform.position = new Vector3(x, 0, 10);
			g.AddComponent<BoxCollider>();
			wire(g);
		});
	}

	static void Set(object target, string field, object value)
	{
		// Writes a field by reflection, including non-public ones, so tests can fill inspector
		// lists such as "activate" or "Disable". A misspelled name makes GetField return null, and
		// the call then throws.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	static Audio Sound(AudioName name, float seconds, AudioTag tag = AudioTag.Effect, params AudioFunction[] functions)
	{
		// The clip takes the enum name, and the tag defaults to Effect. The functions array is
		// stored as given, so a test may change its entries after building.
		return new Audio(name) { audioClip = Clip(name.ToString(), seconds), tag = tag, functions = functions };
	}

	static AudioClip Clip(string name, float seconds)
	{
		// Builds a mono clip at 1000 samples per second, so its length in samples is seconds ×
		// 1000. For example, 2f gives 2000 samples, or 2 seconds. The cast truncates fractions of
		// a millisecond.
		return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
	}

	static AudioFunction Function(AudioFunction.FunctionTypes type)
	{
		return new AudioFunction { type = type };
	}

	static Audio[] Sounds(params Audio[] audios)
	{
		// Registers the audios on one AudioClips object and returns the same array, so tests can
		// index the audios they asserted on.
		Make<AudioClips>("AudioClips", c => c.audios = audios);
		return audios;
	}

	static void SaveGame(string battleScene, bool heroInBattle)
	{
		PlayerProgress progress = Make<PlayerProgress>("PlayerProgress");
		// One frame lets PlayerProgress initialize before BattleScene is written over it.
		Engine.Frame();
		progress.BattleScene = battleScene;
		// The object is removed so the scene built afterward makes its own PlayerProgress. The
		// skip theory expects that new object to see the saved battle scene.
		Object.DestroyImmediate(progress.gameObject);
		// A friendly unit saved as in battle is what turns a resume into the saved battle scene
		// instead of WorldMap.
		if (heroInBattle)
			new UnitInfo(1, UnitInfo.UnitType.Berserker) { myTeam = UnitInfo.Teams.Friendly, inBattle = true }.SaveData();
	}

	static void SplashScene()
	{
		Make<PlayerProgress>("PlayerProgress");
		Make<UnitManager>("UnitManager");
		Make<SplashScreen>("SplashScreen");
	}

	// ---- M1 splash ----

	[Fact]
	public void M1_SplashTakesTheSystemLanguagePlaysTheIntroMusicThenLoadsTheIntroVideo()
	{
		// Timeline traced from the waits: at 1.9 s the language has been taken and the music
		// object is still inactive. By 2.1 s the music is playing. At 16.1 s no level has loaded,
		// and by 16.4 s IntroVideo has.
		Application.systemLanguage = SystemLanguage.Danish;
		Audio music = Sounds(Sound(AudioName.Music_IntroScene, 30f, AudioTag.Music))[0];
		SplashScene();
		Engine.RunSeconds(1.9f);
		Assert.Equal(RCLocalization.LocalizationLanguage.Danish, RCLocalization.GetCurrentLanguage());
		Assert.False(music.gameObject.activeSelf);
		Engine.RunSeconds(0.2f);
		Assert.True(music.source.isPlaying);
		Engine.RunSeconds(14f);
		Assert.Equal("", Application.loadedLevelName);
		Engine.RunSeconds(0.3f);
		Assert.Equal("IntroVideo", Application.loadedLevelName);
	}

	/// <summary>
	/// No save leads to IntroVideo. A save without a hero in battle leads to WorldMap. A save with
	/// a hero in battle leads to the saved Battle_Mission3.
	/// </summary>
	[Theory]
	[InlineData(false, false, "IntroVideo")]
	[InlineData(true, false, "WorldMap")]
	[InlineData(true, true, "Battle_Mission3")]
	public void ATapSkipsTheSplashToTheIntroTheWorldMapOrTheBattleInProgress(bool saved, bool heroInBattle, string scene)
	{
		if (saved) SaveGame("Battle_Mission3", heroInBattle);
		Audio music = Sounds(Sound(AudioName.Music_IntroScene, 30f, AudioTag.Music))[0];
		SplashScene();
		Engine.Frame();
		// The press alone loads nothing and leaves the music playing. The level changes only on
		// release.
		Engine.Press(new Vector2(10, 10));
		Assert.True(music.source.isPlaying);
		Assert.Equal("", Application.loadedLevelName);
		Engine.Release();
		Assert.Equal(scene, Application.loadedLevelName);
	}

	// ---- M2 intro ----

	[Fact]
	public void M2_IntroStopsAllSoundsPlaysTheMovieThenTheFirstRunChoosesALanguage()
	{
		// The music carries DontDestroyOnSceneChange, which plain StopAll spares in a later test,
		// yet the intro is expected to silence it.
		Audio music = Sounds(Sound(AudioName.Music_IntroScene, 30f, AudioTag.Music,
			Function(AudioFunction.FunctionTypes.DontDestroyOnSceneChange)))[0];
		AudioManager.Play(AudioName.Music_IntroScene);
		Make<Intro>("Intro");
		Engine.Frame();
		Assert.False(music.source.isPlaying);
		Assert.Equal("Cutscene.mp4", Handheld.lastMovie);
		Assert.Equal("Language", Application.loadedLevelName);
	}

	[Fact]
	public void IntroGoesToTheWorldMapWhenThereIsASaveAndTheOptionsReplayIt()
	{
		SaveGame("Battle_Mission1", false);
		Make<Intro>("Intro");
		Engine.Frame();
		Assert.Equal("WorldMap", Application.loadedLevelName);

		// The second half builds an options scene in the same test, with the save still in place.
		Ui();
		Make<PlayerProgress>("PlayerProgress");
		Make<SceneManager>("SceneManager");
		GameObject replay = Button("Replay", 0, g => g.AddComponent<ToCutscene>());
		Engine.Frame();
		Engine.Tap(replay);
		Assert.Equal("IntroVideo", Application.loadedLevelName);
	}

	// ---- M3 language ----

	[Fact]
	public void M3_TappingAFlagSetsThatLanguageThenLoadsTheTutorial()
	{
		Camera cam = Ui();
		Button("UK", -2, g => g.AddComponent<FlagSelection>().thisLanguage = FlagSelection.Language.UK);
		GameObject dk = Button("DK", 2, g => g.AddComponent<FlagSelection>().thisLanguage = FlagSelection.Language.DK);
		Engine.Frame();
		// The flag scene is expected to lock camera panning once its first frame has run.
		Assert.True(Singleton<TouchEventHandler>.instance.lockCamera);
		Engine.Tap(dk);
		Assert.Equal(RCLocalization.LocalizationLanguage.Danish, RCLocalization.GetCurrentLanguage());
		// 1024 is 1 << 10, so after the tap the camera renders layer 10 alone.
		Assert.Equal(1024, cam.cullingMask);
		Assert.Equal("Tutorial", Application.loadedLevelName);
	}

	// ---- M4 options ----

	static UICheckbox CheckBox<T>(string name, float x) where T : Component
	{
		UICheckbox box = null;
		// The checkbox and its handler share the tappable object, so a tap toggles the box and
		// triggers the handler.
		Button(name, x, g => { box = g.AddComponent<UICheckbox>(); g.AddComponent<T>(); });
		return box;
	}

	[Fact]
	public void M4_OptionsCheckboxesChooseTheLanguageAndMuteTheEffects()
	{
		Audio[] audios = Sounds(Sound(AudioName.Effects_Button, 30f), Sound(AudioName.Music_Map, 30f, AudioTag.Music));
		Ui();
		UICheckbox english = CheckBox<CheckUICheckbox>("English", -3);
		UICheckbox dansk = CheckBox<CheckUICheckbox>("Dansk", -1);
		UICheckbox sound = CheckBox<ToggleSoundCheckBox>("Sound", 1);
		Engine.Frame();
		// English starts checked. The sound box starts unchecked, and checking it means muted.
		Assert.True(english.isChecked);
		Assert.False(dansk.isChecked);
		Assert.False(sound.isChecked);

		Engine.Tap(dansk.gameObject);
		Assert.True(dansk.isChecked);
		Assert.Equal(RCLocalization.LocalizationLanguage.Danish, RCLocalization.GetCurrentLanguage());

		AudioManager.Play(AudioName.Effects_Button);
		AudioManager.Play(AudioName.Music_Map);
		Engine.Tap(sound.gameObject);
		Assert.True(sound.isChecked);
		// Muting effects zeroes only the effect's volume. The music stays at 1.
		Assert.False(AudioManager.HasEffect);
		Assert.Equal(0f, audios[0].source.volume);
		Assert.Equal(1f, audios[1].source.volume);
	}

	[Fact]
	public void SoundCheckboxesMuteAndUnmuteTheirOwnTagOnly()
	{
		Audio[] audios = Sounds(Sound(AudioName.Effects_Button, 30f), Sound(AudioName.Music_Map, 30f, AudioTag.Music));
		Audio mine = audios[1], other = audios[0];
		// A volume of 0.5 shows that unmuting restores each audio's own volume rather than 1.
		foreach (Audio a in audios) a.volume = 0.5f;
		Ui();
		UICheckbox check = CheckBox<ToggleSoundCheckBox>("Music", 0);
		Engine.Frame();
		AudioManager.Play(AudioName.Effects_Button);
		AudioManager.Play(AudioName.Music_Map);

		Engine.Tap(check.gameObject);
		Assert.Equal(0f, mine.source.volume);
		Assert.Equal(0.5f, other.source.volume);
		// Replaying an audio whose tag is muted keeps it at volume 0.
		AudioManager.Play(AudioName.Music_Map);
		Assert.Equal(0f, mine.source.volume);

		Engine.Tap(check.gameObject);
		Assert.False(check.isChecked);
		Assert.Equal(0.5f, mine.source.volume);
		Assert.True(AudioManager.HasEffect && AudioManager.HasMusic);
	}

	// ---- M5 credits, exit, multiplayer ----

	[Fact]
	public void M5_CreditsShowAndHideExitQuitsAndMultiplayerLoadsFennotraMP()
	{
		Ui();
		Make<PlayerProgress>("PlayerProgress");
		Make<SceneManager>("SceneManager");
		// Credits get one inactive child, which the credits button is expected to show.
		CreditsScreen credits = Make<CreditsScreen>("Credits", c =>
		{
			GameObject text = new GameObject("Text");
			text.transform.parent = c.transform;
			text.SetActive(false);
		});
		GameObject creditsButton = Button("Credits", -2, g => g.AddComponent<CreditsButton>());
		GameObject exit = Button("Exit", 0, g => g.AddComponent<ExitGameButton>());
		GameObject multiplayer = Button("Multiplayer", 2, g => g.AddComponent<MultiplayerButton>());
		GameObject text0 = credits.transform.GetChild(0).gameObject;
		Engine.Frame();

		Engine.Tap(creditsButton);
		Assert.True(text0.activeSelf);
		// While shown, the text sits on layer 8. A tap anywhere hides it, and the credits object
		// ends on layer 0.
		Assert.Equal(8, text0.layer);
		Engine.Tap(new Vector2(5, 5));
		Assert.False(text0.activeSelf);
		Assert.Equal(0, credits.gameObject.layer);

		Engine.Tap(exit);
		// QuitCount counts quit requests, so the exit button must request exactly one.
		Assert.Equal(1, Engine.QuitCount);
		Engine.Tap(multiplayer);
		Assert.Equal("FennotraMP", Application.loadedLevelName);
	}

	// ---- M6 audio ----

	[Fact]
	public void M6_SoundsPlayByNameAtTheirVolumeThenASceneChangeStopsThem()
	{
		// The 1-second effect is set to volume 0.4 to check that playing applies the audio's own
		// volume to its source.
		Audio[] audios = Sounds(Sound(AudioName.Effects_Button, 1f), Sound(AudioName.Music_Map, 30f, AudioTag.Music));
		audios[0].volume = 0.4f;
		Make<PlayerProgress>("PlayerProgress");
		Make<SceneManager>("SceneManager");
		Engine.Frame();
		// Audio objects stay inactive until played.
		Assert.False(audios[0].gameObject.activeSelf);

		AudioManager.Play(AudioName.Effects_Button);
		AudioManager.Play(AudioName.Music_Map);
		Assert.True(audios[0].source.isPlaying);
		Assert.Equal(audios[0].audioClip, audios[0].source.clip);
		Assert.Equal(0.4f, audios[0].source.volume);
		// Within 6.1 s of play, the 1-second effect has finished and its object has been
		// deactivated. The 30-second music is still going.
		Engine.RunSeconds(6.1f);
		Assert.False(audios[0].gameObject.activeSelf);
		Assert.True(audios[1].source.isPlaying);
		audios[1].FadeOut();
		Engine.RunSeconds(1f);
		Assert.False(audios[1].source.isPlaying);
		AudioManager.Play(AudioName.Music_Map);
		// Replaying after a fade brings the volume back to 1.
		Assert.Equal(1f, audios[1].source.volume);

		// ChangeScene stops the music at once, but the level loads only on the next frame. The
		// audio object itself survives the change.
		Singleton<SceneManager>.instance.ChangeScene("WorldMap");
		Assert.False(audios[1].source.isPlaying);
		Engine.Frame();
		Assert.Equal("WorldMap", Application.loadedLevelName);
		Assert.True(audios[1].gameObject != null);
	}

	[Fact]
	public void StopAllKeepsTheAudiosThatSurviveASceneChangeUnlessAllAreStopped()
	{
		Audio[] audios = Sounds(Sound(AudioName.Effects_Button, 30f),
			Sound(AudioName.Lets_Raid, 30f, AudioTag.Effect, Function(AudioFunction.FunctionTypes.DontDestroyOnSceneChange)));
		Engine.Frame();
		AudioManager.Play(AudioName.Effects_Button);
		AudioManager.Play(AudioName.Lets_Raid);
		// StopAll() leaves DontDestroyOnSceneChange audios playing. StopAll(true) stops those too
		// and deactivates their objects.
		AudioManager.StopAll();
		Assert.False(audios[0].source.isPlaying);
		Assert.True(audios[1].source.isPlaying);
		AudioManager.StopAll(true);
		Assert.False(audios[1].source.isPlaying);
		Assert.False(audios[1].gameObject.activeSelf);
	}

	[Fact]
	public void LoopKeepsPlayingAndDontStopOnPlayDoesNotRestart()
	{
		// All clips last 2 s. At 1.5 s Coins is replayed but not restarted because of
		// DontStopOnPlay, so it ends at 2 s. Buy_Gold restarts and runs to 3.5 s. At 2.5 s, only
		// the looping music and Buy_Gold are playing.
		Audio[] audios = Sounds(Sound(AudioName.Music_Map, 2f, AudioTag.Music, Function(AudioFunction.FunctionTypes.Loop)),
			Sound(AudioName.Coins, 2f, AudioTag.Effect, Function(AudioFunction.FunctionTypes.DontStopOnPlay)),
			Sound(AudioName.Buy_Gold, 2f));
		Engine.Frame();
		foreach (Audio a in audios) AudioManager.Play(a);
		Engine.RunSeconds(1.5f);
		AudioManager.Play(AudioName.Coins);
		AudioManager.Play(AudioName.Buy_Gold);
		Engine.RunSeconds(1f);
		Assert.True(audios[0].source.isPlaying);
		Assert.False(audios[1].source.isPlaying);
		Assert.True(audios[2].source.isPlaying);
	}

	[Fact]
	public void DelayStartsTheSoundLaterFixedOrRandomized()
	{
		// With a fixed 3-second delay and a 1-second clip, the sound is playing at 3.5 s and has
		// stopped by 4.1 s.
		AudioFunction fixedDelay = Function(AudioFunction.FunctionTypes.Delay);
		fixedDelay.delay = 3f;
		AudioFunction randomDelay = Function(AudioFunction.FunctionTypes.Delay);
		randomDelay.randomizedDelay = true;
		randomDelay.delayFrom = 1f;
		randomDelay.delayTo = 2f;
		Audio[] audios = Sounds(Sound(AudioName.Effects_Map, 1f, AudioTag.Effect, fixedDelay),
			Sound(AudioName.Effects_LevelUp, 1f, AudioTag.Effect, randomDelay));
		Engine.Frame();
		AudioManager.Play(AudioName.Effects_Map);
		Engine.RunSeconds(3.5f);
		Assert.True(audios[0].source.isPlaying);
		Engine.RunSeconds(0.6f);
		Assert.False(audios[0].source.isPlaying);

		// Each play draws a delay within [1, 2]. Across five plays, more than one distinct value
		// is expected.
		var delays = new HashSet<float>();
		for (int i = 0; i < 5; i++)
		{
			AudioManager.Play(AudioName.Effects_LevelUp);
			Assert.InRange(audios[1].delay, 1f, 2f);
			delays.Add(audios[1].delay);
		}
		Assert.True(delays.Count > 1);
	}

	[Fact]
	public void PlayWhenFinishedQueuesTheNextSoundUnlessItWasStopped()
	{
		// The follow-up audio is named by string and starts when the 2-second victory effect ends,
		// between 1.9 s and 2.1 s.
		AudioFunction then = Function(AudioFunction.FunctionTypes.PlayWhenFinished);
		then.audioNameWhenFinished = "Music_Map";
		Audio[] audios = Sounds(Sound(AudioName.Effects_Victory, 2f, AudioTag.Effect, then), Sound(AudioName.Music_Map, 30f, AudioTag.Music));
		Engine.Frame();
		AudioManager.Play(AudioName.Effects_Victory);
		Engine.RunSeconds(1.9f);
		Assert.False(audios[1].source.isPlaying);
		Engine.RunSeconds(0.2f);
		Assert.True(audios[1].source.isPlaying);

		AudioManager.Play(AudioName.Effects_Victory);
		// StopAll right after a play cancels the queued follow-up, so the music never starts.
		AudioManager.StopAll();
		Engine.RunSeconds(3f);
		Assert.False(audios[1].source.isPlaying);
	}

	[Fact]
	public void RandomizeAudioPicksAnotherClipOfItsListEachPlay()
	{
		AudioFunction random = Function(AudioFunction.FunctionTypes.RandomizeAudio);
		random.audioClips = new[] { Clip("a", 1f), Clip("b", 1f), Clip("c", 1f) };
		Audio laugh = Sounds(Sound(AudioName.Berserker_Laugh, 1f, AudioTag.Effect, random))[0];
		Engine.Frame();
		AudioClip last = null;
		// Across six plays, each clip comes from the function's list and never repeats the clip
		// just before it.
		for (int i = 0; i < 6; i++)
		{
			AudioManager.Play(AudioName.Berserker_Laugh);
			Assert.Contains(laugh.source.clip, random.audioClips);
			Assert.NotEqual(last, laugh.source.clip);
			last = laugh.source.clip;
		}
	}

	// ---- M7 generic buttons ----

	[Fact]
	public void M7_AButtonTapReachesItsListenersAndARadioButtonBecomesTheCurrentOne()
	{
		Ui();
		int tapped = 0;
		RCButton button = null;
		Button("OK", -2, g => button = g.AddComponent<RCButton>());
		button.OnButtonTapped += () => tapped++;
		RCRadioManager manager = Make<RCRadioManager>("Radio");
		GameObject a = Button("A", 0, g => g.AddComponent<RCRadioButton>().rManObj = manager.gameObject);
		GameObject b = Button("B", 2, g => g.AddComponent<RCRadioButton>().rManObj = manager.gameObject);
		Engine.Frame();

		Engine.Tap(button.gameObject);
		// The extra frame comes before the listener count is read.
		Engine.Frame();
		Assert.Equal(1, tapped);
		Engine.Tap(b);
		Assert.Same(b.GetComponent<RCRadioButton>(), manager.currentButton);
		Engine.Tap(a);
		Assert.Same(a.GetComponent<RCRadioButton>(), manager.currentButton);
		// Destroying the button's object is expected to remove exactly one touch listener, one
		// frame later.
		int listeners = TouchListeners();
		Object.Destroy(button.gameObject);
		Engine.Frame();
		Assert.Equal(listeners - 1, TouchListeners());
	}

	[Fact]
	public void AButtonShrinksWhileHeldAndReportsADragReleasedOnIt()
	{
		Ui();
		RCButton button = null;
		Button("Slot", 0, g => button = g.AddComponent<RCButton>());
		GameObject other = Button("Other", 3, g => { });
		var released = new List<GameObject>();
		int tapped = 0;
		button.OnButtonDragRelease += g => released.Add(g.hoverGameObject);
		button.OnButtonTapped += () => tapped++;
		Engine.Frame();

		// While held, the button scales to 0.9. Releasing over another object reports that object
		// as the hover target, restores the scale and counts no tap.
		Engine.Press(button.gameObject);
		Assert.Equal(0.9f, button.transform.localScale.x, 3);
		Engine.MoveTo(Engine.ScreenPointOf(other));
		Engine.Release();
		// A drag that starts off the button adds nothing to the released list.
		Engine.Drag(Engine.ScreenPointOf(other), Engine.ScreenPointOf(button.gameObject));
		Engine.Frame();
		Assert.Equal(new[] { other }, released);
		Assert.Equal(1f, button.transform.localScale.x, 3);
		Assert.Equal(0, tapped);

		// A 20-pixel drag that starts on the button is reported with the button as hover target
		// and still counts as one tap.
		Engine.Drag(Engine.ScreenPointOf(button.gameObject), Engine.ScreenPointOf(button.gameObject) + new Vector2(20, 0));
		Engine.Frame();
		Assert.Equal(new[] { other, button.gameObject }, released);
		Assert.Equal(1, tapped);
	}

	[Fact]
	public void HandlerButtonsSwitchObjectsAndCollidersAndDisableOnClickHidesItself()
	{
		Ui();
		GameObject panel = new GameObject("Panel"), popup = new GameObject("Popup");
		popup.SetActive(false);
		// Both colliders sit on layer 0 at y 100, away from the tapped buttons. The "on" collider
		// starts disabled so the handler's switch can be seen.
		BoxCollider on = Button("On", 0, g => g.layer = 0).GetComponent<BoxCollider>(), off = Button("Off", 0, g => g.layer = 0).GetComponent<BoxCollider>();
		on.transform.position = off.transform.position = new Vector3(0, 100, 0);
		on.enabled = false;
		GameObject objects = Button("Objects", -3, g => { });
		GameObject colliders = Button("Colliders", -1, g => { });
		GameObject hide = Button("Hide", 3, g => g.AddComponent<DisableOnClick>());
		Set(objects.AddComponent<ActivateAndDisable>(), "activate", new List<GameObject> { popup });
		Set(objects.GetComponent<ActivateAndDisable>(), "Disable", new List<GameObject> { panel });
		Set(colliders.AddComponent<ActivateAndDisableColliders>(), "activate", new List<BoxCollider> { on });
		Set(colliders.GetComponent<ActivateAndDisableColliders>(), "Disable", new List<BoxCollider> { off });
		Engine.Frame();

		Engine.Tap(objects);
		Assert.True(popup.activeSelf);
		Assert.False(panel.activeSelf);
		Engine.Tap(colliders);
		Assert.True(on.enabled);
		Assert.False(off.enabled);
		Engine.Tap(hide);
		Assert.False(hide.activeSelf);

		// the preparation screen's handlers do the same without a sound, and may leave a list out
		Set(objects.AddComponent<GameObjectHandler>(), "deactivate", new List<GameObject> { popup });
		// The second ColliderHandler re-enables the collider that the first tap disabled.
		Set(colliders.AddComponent<ColliderHandler>(), "activate", new List<BoxCollider> { off });
		Engine.Frame();
		Engine.Tap(objects);
		Engine.Tap(colliders);
		Assert.False(popup.activeSelf);
		Assert.True(off.enabled);
	}

	[Fact]
	public void AHighlightedButtonBobsAfterItsDelayAndAnyTouchRestartsIt()
	{
		Ui();
		// The button rests at y 5 with a 1-second delay. At 0.9 s it is unmoved, and by 1.4 s it
		// has risen into [5.5, 15]. A tap snaps it back to 5 and restarts the delay, so it is
		// still at 5 0.8 s later.
		HighlightButton bob = Make<HighlightButton>("Raid", h => { h.DelaySeconds = 1f; h.transform.localPosition = new Vector3(0, 5, 0); });
		GameObject other = Button("Other", 0, g => { });
		Engine.RunSeconds(0.9f);
		Assert.Equal(5f, bob.transform.localPosition.y);
		Engine.RunSeconds(0.5f);
		Assert.InRange(bob.transform.localPosition.y, 5.5f, 15f);
		Engine.Tap(other);
		Assert.Equal(5f, bob.transform.localPosition.y);
		Engine.RunSeconds(0.8f);
		Assert.Equal(5f, bob.transform.localPosition.y);
	}
}
