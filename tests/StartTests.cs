/*
 * Starts from scene 0 and runs up to 600 frames until build index 1 is active, then checks elapsed
 * time and loaded level configs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : EngineTest
{
	[Fact]
	public void LoaderActivatesMenuSceneAfterMinimumLoadingTime()
	{
		Program.StartScene0();

		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 1, 600), "menu scene never activated");
		Assert.True(Time.realtimeSinceStartup >= 2f);
		Assert.True(The.campaigns.GetTotalLevelCount() > 0, "no level configs were loaded");
	}
}
