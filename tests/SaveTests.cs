using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests : TestWorld
{
	string ProgressFile { get { return Path.Combine(dataPath, "raidcraftplayer.rcp"); } }

	[Fact]
	public void P1_NewGameStartsWith200GoldAndProgressSurvivesTheScene()
	{
		PlayerProgress progress = Make<PlayerProgress>("PlayerProgress");
		Engine.Frame();
		Assert.Equal(200, progress.Gold);
		Assert.Equal(1, progress.Level);

		progress.Gold = 345;
		progress.ExpCurrent = 130;
		Object.Destroy(progress.gameObject);
		Engine.Frame();

		PlayerProgress loaded = Make<PlayerProgress>("PlayerProgress");
		Engine.Frame();
		Assert.Equal(345, loaded.Gold);
		Assert.Equal(2, loaded.Level);
		Assert.Equal(10, loaded.ExpCurrent);
	}
}
