using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty engine with the start's scenes registered and a save folder of its
/// own, then plays the start's commands.
/// </summary>
public abstract class GameTest : System.IDisposable
{
	string saveFolder = Directory.CreateTempSubdirectory ().FullName;

	protected GameTest ()
	{
		EngineHost.Reset ();
		Application.persistentDataPath = saveFolder;
		Scenes.Register ();
	}

	public void Dispose ()
	{
		Directory.Delete (saveFolder, true);
	}

	protected string Run (params string[] commands)
	{
		StringWriter output = new StringWriter ();
		foreach (string command in commands) {
			Commands.Execute (command, output);
		}
		return output.ToString ();
	}

	protected static GameObject Find (string name)
	{
		return EngineHost.Objects.First (o => o.name == name);
	}

	protected static T Manager<T> () where T : MonoBehaviour
	{
		return SingletonMonoBehaviour<T>.Instance;
	}
}
