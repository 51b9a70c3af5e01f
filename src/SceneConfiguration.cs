/*
 * A ScriptableObject asset that holds the name of each scene the app moves between. Each name is
 * set per field on the asset in the editor and read through get-only properties. The controllers
 * pass names from properties of the same names on sceneControl.Scenes to the scene loader's
 * enqueue calls. A scene is therefore renamed or swapped by editing the asset, not the code.
 */
using UnityEngine;

public class SceneConfiguration : ScriptableObject
{
	/// <summary>
	/// Fields are private and serialized, so they are filled on the asset in the editor and can
	/// only be read through the getters below.
	/// </summary>
	[Scene]
	[SerializeField]
	string initializerScene;

	[Scene]
	[SerializeField]
	string loginScene;

	[Scene]
	[SerializeField]
	string loadingScene;

	[Scene]
	[SerializeField]
	string mainMenuScene;

	[Scene]
	[SerializeField]
	string missionSelectionScene;

	[Scene]
	[SerializeField]
	string helpScene;

	[Scene]
	[SerializeField]
	string settingsScene;

	[Scene]
	[SerializeField]
	string gameMenuScene;

	[Scene]
	[SerializeField]
	string menuBackgroundScene;

	[Scene]
	[SerializeField]
	string leaderboardScene;

	[Scene]
	[SerializeField]
	string profileScene;

	[Scene]
	[SerializeField]
	string startGameScene;

	public string InitializerScene
	{
		get { return initializerScene; }
	}

	public string LoginScene
	{
		get { return loginScene; }
	}

	public string LoadingScene
	{
		get { return loadingScene; }
	}

	public string MainMenuScene
	{
		get { return mainMenuScene; }
	}

	public string MissionSelectionScene
	{
		get { return missionSelectionScene; }
	}

	public string HelpScene
	{
		get { return helpScene; }
	}

	public string SettingsScene
	{
		get { return settingsScene; }
	}

	public string GameMenuScene
	{
		get { return gameMenuScene; }
	}

	public string MenuBackgroundScene
	{
		get { return menuBackgroundScene; }
	}

	public string LeaderboardScene
	{
		get { return leaderboardScene; }
	}

	public string ProfileScene
	{
		get { return profileScene; }
	}

	public string StartGameScene
	{
		get { return startGameScene; }
	}
}
