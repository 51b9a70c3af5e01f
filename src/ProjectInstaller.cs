using Torrotec.Framework.Database;
using UnityEngine;

/// <summary>
/// The game's project installer: the framework's installer with the scene configuration, which
/// SceneControl needs and the framework does not bind.
/// </summary>
public class ProjectInstaller : Torrotec.Framework.Installer
{
	[SerializeField]
	private SceneConfiguration sceneConfiguration;

	public override void PreDatabaseConnection()
	{
		Container.Bind<SceneConfiguration>().FromInstance(sceneConfiguration).AsSingle();
	}

	public override void PostDatabaseConnection(IConnection connection)
	{
	}

	public override void OnInstallComplete()
	{
	}
}
