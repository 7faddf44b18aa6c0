using UnityEngine;
using Xunit;

public class StartTests : GameTest {
	[Fact]
	public void SplashHandsOverToTheTitle() {
		Start();
		Run("wait 3.1");
		Assert.Equal(ScreenManager.ScreenId.Splash, FishMinigameManager.Instance.screenManager.currentScreen.screen);
		Run("wait 1.2");
		Assert.Equal(ScreenManager.ScreenId.Title, FishMinigameManager.Instance.screenManager.currentScreen.screen);
		Assert.NotNull(Object.FindObjectOfType<TitleScreenFish>());
		Assert.True(AudioManager.Instance.musicSource.isPlaying);
	}
}
