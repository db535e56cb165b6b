/*
 * Covers SoundManager and scene pausing. The sound tests play clips by type and name, check that a
 * per-type mute reaches live sources and is saved to player prefs, that pushing a sound group
 * pauses the groups below it, that loop counts end a sound, and that music fades in and out and
 * refuses a duplicate. The pause tests drive Scene.triggerOnPause and triggerOnResume on a small
 * built scene, and run ParticleStateHandler's save, reset and restore.
 */
using MainGame;
using Shared;
using Shared.Action;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class SoundTests : SceneTest
	{
		[Fact]
		public void SoundPlaysByTypeAndNameItsMuteIsSavedAndAPushedGroupPausesTheOnesBelow()
		{
			LoadScene();
			SoundManager sounds = SingletonBehavior<SoundManager>.Instance;
			Sound click = sounds.playSound(SoundType.Effects, "ButtonClick");
			AudioSource clickSource = click.GetComponent<AudioSource>();
			Assert.Equal("ButtonClick", clickSource.clip.name);
			Assert.True(clickSource.isPlaying);
			// With -1 the click keeps running, so it is still alive when the group is popped later
			// in this test.
			click.MaxLoopCount = -1;

			SoundType.Effects.IsMuted = true;
			// Muting a type takes effect on sources that are already playing.
			Assert.True(clickSource.mute);

			sounds.pushSoundGroup();
			Assert.False(clickSource.isPlaying);
			Sound above = sounds.playSound(SoundType.Effects, "ButtonClick");
			above.MaxLoopCount = -1;
			// A sound played inside the pushed group is muted too.
			Assert.True(above.GetComponent<AudioSource>().mute);
			Host.Run(0.5f, Frame);
			Assert.True(above.GetComponent<AudioSource>().isPlaying);
			Assert.False(clickSource.isPlaying);

			sounds.popSoundGroup();
			Host.Step(Frame);
			// Popping the group destroys the sounds played inside it one frame later and resumes
			// the click below.
			Assert.True(above == null);
			Assert.True(clickSource.isPlaying);
			Assert.Equal(1, sounds.getSoundCount(SoundType.Effects));

			// Saved on quit, and read back by a restarted game.
			Host.Quit();
			// Points the restarted game at the prefs file written on quit, so the mute read back
			// comes from disk.
			Host.PlayerPrefsPath = PrefsFile;
			ForgetMutes();
			Assert.True(SoundType.Effects.IsMuted);
			Assert.Empty(Errors());
		}

		[Fact]
		public void SoundEndsAfterItsLoopCountAndMusicFadesInRefusesADuplicateAndFadesOutBeforeStopping()
		{
			LoadScene();
			SoundManager sounds = SingletonBehavior<SoundManager>.Instance;
			Sound click = sounds.playSound(SoundType.Effects, "ButtonClick");
			click.MaxLoopCount = 3;
			int done = 0;
			click.OnSoundDone += sound => done++;
			Host.Run(0.2f, Frame);
			Assert.True(click != null);
			Host.Run(0.4f, Frame);
			Assert.True(click == null);
			// Three loops of the click fit between 0.2 s and 0.6 s; the sound is then destroyed
			// and reports its done event once.
			Assert.Equal(3, click.LoopCount);
			Assert.Equal(1, done);

			Sound music = sounds.playSound(SoundType.Music, "TheClinicians");
			AudioSource source = music.GetComponent<AudioSource>();
			// Music starts at volume 0 and fades in.
			Assert.Equal(0f, source.volume);
			Sound again = sounds.playSound(SoundType.Music, "TheClinicians");
			Host.Run(0.4f, Frame);
			// A second play of music that is already playing gives a sound that is destroyed,
			// while the first keeps playing.
			Assert.True(again == null);
			Assert.True(source.isPlaying);
			Assert.InRange(source.volume, 0.1f, 0.9f);
			Host.Run(0.6f, Frame);
			Assert.Equal(1f, source.volume);

			sounds.stopSoundType(SoundType.Music);
			Host.Run(0.4f, Frame);
			// Stopping music first fades it out, and the sound is destroyed only once the fade
			// ends.
			Assert.True(music != null);
			Assert.InRange(source.volume, 0.1f, 0.9f);
			Host.Run(0.6f, Frame);
			Assert.True(music == null);
			Assert.Empty(Errors());
		}
	}

	public class PauseTests : SceneTest
	{
		[Fact]
		public void PausingASceneStopsItsObjectsAndActionRootsAndResumingBringsThemBack()
		{
			Player player = null;
			Animator animator = null;
			UpdateEvent ticker = null;
			GameObject idle = null;
			Scene scene = LoadScene(root => {
				// A wide ground collider under the player gives it something to walk on.
				Child(root, "Ground", new Vector3(0f, -0.5f, 0f)).AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
				player = Episode.AddPlayer(root, Vector3.zero);
				animator = player.GetComponent<Animator>();
				ticker = Root<UpdateEvent>(root, "Ticker");
				ticker.Duration = 10f;
				idle = Root<WaitForDuration>(root, "Idle").gameObject;
				// Idle starts inactive, so the resume can be shown to leave it inactive (checked
				// after triggerOnResume).
				idle.SetActive(false);
			}, "MainGame_Episode1_Pause");
			int ticks = 0;
			ticker.Event += () => ticks++;
			Host.Step(Frame);
			player.makeWalk();
			// A speed other than 1 shows that pausing saves the animator speed and resuming
			// restores that exact value.
			animator.speed = 1.5f;
			Host.Run(0.3f, Frame);
			Assert.True(ticks > 0);

			scene.triggerOnPause();
			Vector3 position = player.transform.position;
			int pausedTicks = ticks;
			Assert.True(player.getIsPaused());
			Assert.Equal(0f, animator.speed);
			Assert.False(ticker.gameObject.activeSelf);
			Host.Run(0.5f, Frame);
			// While paused, the player does not move and the ticker does not fire.
			Near(position, player.transform.position);
			Assert.Equal(pausedTicks, ticks);

			scene.triggerOnResume();
			Assert.False(player.getIsPaused());
			Assert.Equal(1.5f, animator.speed);
			Assert.True(ticker.gameObject.activeSelf);
			Assert.False(idle.activeSelf);
			Host.Run(0.3f, Frame);
			Assert.True(ticks > pausedTicks);
			Assert.True(ticker.IsRunning);
			// After resuming, the walk goes on and the player moves again.
			Assert.True((player.transform.position - position).magnitude > 0.3f);

			// A part paused on its own is left out of the scene's pause, so the scene's resume leaves it paused.
			player.triggerOnPause();
			scene.triggerOnPause();
			scene.triggerOnResume();
			Assert.True(player.getIsPaused());
			Assert.True(ticker.gameObject.activeSelf);
			player.triggerOnResume();
			Assert.Equal(1.5f, animator.speed);
			Assert.Empty(Errors());
		}

		[Fact]
		public void ParticlesPlayingAtAPauseStopAndComeBackAndOnesThatHadFinishedStayStopped()
		{
			LoadScene();
			GameObject effects = new GameObject("Effects");
			ParticleSystem smoke = effects.AddComponent<ParticleSystem>();
			ParticleSystem spark = Child(effects, "Spark", Vector3.zero).AddComponent<ParticleSystem>();
			// A system whose run has ended is stopped, not paused.
			Host.SetField(spark, "m_Playing", false);
			ParticleStateHandler handler = new ParticleStateHandler(effects.transform);
			handler.saveGameState();
			// The reset stops the smoke that was playing when the state was saved; the restore
			// plays only that one again.
			handler.resetGameState();
			Assert.False(smoke.isPlaying);
			handler.restoreGameState();
			Assert.True(smoke.isPlaying);
			Assert.False(spark.isPlaying);
		}
	}
}
