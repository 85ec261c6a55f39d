/*
 * Builds the scene and checks the timing: the logo shows until between 0.9 and 1.1 s, the splash
 * until between 2.9 and 3.1 s, and then the main menu appears with its Play button.
 */
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void StartShowsTheLogoThenTheSplashForTheirTimesThenTheMainMenu()
	{
		Scene.Build();
		Program.Wait(0.9f);
		Assert.True(IsShown("CompanyLogoWindow(Clone)"));
		Assert.False(IsShown("SplashScreenWindow(Clone)"));

		Program.Wait(0.2f);
		Assert.False(IsShown("CompanyLogoWindow(Clone)"));
		Assert.True(IsShown("SplashScreenWindow(Clone)"));

		Program.Wait(1.8f);
		Assert.True(IsShown("SplashScreenWindow(Clone)"));
		Assert.False(IsShown("MainMenuWindow(Clone)"));

		Program.Wait(0.2f);
		Assert.False(IsShown("SplashScreenWindow(Clone)"));
		Assert.True(IsShown("MainMenuWindow(Clone)/ButtonPlay"));
	}
}
