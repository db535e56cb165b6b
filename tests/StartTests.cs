/*
 * Checks startup. Loading a level creates a current Scene, while singletons such as GameManager
 * sit under the "<Shared>" object and survive a level load as the same instance. The full start
 * sequence registered by StartScenes runs from level 0 to the main menu, showing the title screen
 * first and then the main menu UI.
 */
using Shared;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class StartTests : GameTest
	{
		[Fact]
		public void SceneWakesAndCrossSceneSingletonsSurviveLevelLoads()
		{
			Host.RegisterLevel("Plain", () => new GameObject("Scene").AddComponent<DefaultScene>());
			Application.LoadLevel("Plain");
			Host.Step(Frame);

			Scene scene = Scene.Current();
			Assert.NotNull(scene);
			GameManager gameManager = SingletonBehavior<GameManager>.Instance;
			// Cross-scene singletons are parented under the "<Shared>" object.
			Assert.Equal("<Shared>", gameManager.transform.parent.name);

			Application.LoadLevel("Plain");
			Host.Step(Frame);
			// The old scene is destroyed (Unity's == null), while the manager is still alive and
			// is the same instance as before.
			Assert.True(scene == null);
			Assert.NotNull(Scene.Current());
			Assert.False(gameManager == null);
			Assert.Same(gameManager, SingletonBehavior<GameManager>.Instance);
			Assert.Empty(Errors());
		}

		[Fact]
		public void StartReachesTheMainMenuAfterTheTitle()
		{
			StartScenes.RegisterLevels();
			Application.LoadLevel(0);
			// One second in, the MainMenu level is loaded but the title screen is still on top;
			// five more seconds bring up the main menu UI.
			Host.Run(1f, Frame);
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.IsType<TitleScreen.TitleScreenUi>(SingletonBehavior<UiManager>.Instance.getTopObject());

			Host.Run(5f, Frame);
			Assert.IsType<MainMenu.MainMenuUi>(SingletonBehavior<UiManager>.Instance.getTopObject());
			Assert.Empty(Errors());
		}
	}
}
