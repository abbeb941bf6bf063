using System;
using System.IO;

// A test class whose tests start the game: each test gets an empty data folder of its own, as on a first launch,
// and what the run left (objects, profile, registered managers) is forgotten afterwards.
public abstract class GameRun : IDisposable
{
	readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected GameRun()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
	}

	public void Dispose()
	{
		StartTests.Forget();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
		if (Directory.Exists(dataDir))
		{
			Directory.Delete(dataDir, true);
		}
	}
}
