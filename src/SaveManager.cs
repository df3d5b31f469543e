using System;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Writes and reads the save slots, and reads the settings, as BinaryFormatter files under
/// Application.persistentDataPath.
/// </summary>
public class SaveManager : MonoBehaviour
{
	/// <summary>
	/// Fills the current SaveData with the game as it stands and writes it as the slot's file. The
	/// tables are copied, so later play does not change what was saved.
	/// </summary>
	public void MySave (string saveNumber)
	{
		SaveData saveData = SingletonMonoBehaviour<FlagManager>.Instance.saveData;
		saveData.dateTime = DateTime.Now.ToString ("yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture);
		saveData.sceneName = SceneManager.GetActiveScene ().name;
		saveData.flags = MyUtility.DeepCopy (SingletonMonoBehaviour<FlagManager>.Instance.flags);
		saveData.items = MyUtility.DeepCopy (SingletonMonoBehaviour<ItemManager>.Instance.items);
		saveData.itemList = MyUtility.DeepCopy (SingletonMonoBehaviour<ItemManager>.Instance.itemList);
		saveData.eventObjects = MyUtility.DeepCopy (SingletonMonoBehaviour<ObjectPositionManager>.Instance.eventObjects);
		saveData.pausableObjects = MyUtility.DeepCopy (SingletonMonoBehaviour<ObjectPositionManager>.Instance.pausableObjects);

		using (FileStream stream = File.Create (SavePath (saveNumber))) {
			new BinaryFormatter ().Serialize (stream, saveData);
		}
	}

	/// <summary>
	/// The slot read back, or null for an empty slot.
	/// </summary>
	public SaveData LoadSaveData (string saveNumber)
	{
		return Read<SaveData> (SavePath (saveNumber));
	}

	/// <summary>
	/// The stored settings, or the defaults when none are stored.
	/// </summary>
	public SettingsData LoadSettingsData ()
	{
		return Read<SettingsData> (Application.persistentDataPath + "/settings.dat") ?? new SettingsData ();
	}

	/// <summary>
	/// The file read back, or null when there is none.
	/// </summary>
	T Read<T> (string path) where T : class
	{
		if (!File.Exists (path)) {
			return null;
		}
		using (FileStream stream = File.OpenRead (path)) {
			return (T)new BinaryFormatter ().Deserialize (stream);
		}
	}

	string SavePath (string saveNumber)
	{
		return Application.persistentDataPath + "/save" + saveNumber + ".dat";
	}
}
