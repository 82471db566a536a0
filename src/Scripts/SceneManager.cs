using UnityEngine;

public class SceneManager : Singleton<SceneManager> {

	public void ChangeScene(string sceneName) {

		// Save player data to disk
		// No need for mission data, as we can only change scenes when not in
		// a mission
		PlayerProgress.SaveData();

        // This runs before the load begins, so loadedLevelName still names the scene being left.
        new Metric.ChangeScene(Application.loadedLevelName, sceneName);

		// Load up the requested scene
		Application.LoadLevelAsync(sceneName);
		// Stop all sounds from playing
		AudioManager.StopAll();
	}

}
