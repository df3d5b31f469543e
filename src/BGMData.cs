/// <summary>
/// The type of SaveData's soundDataList; nothing reads a member of it.
/// </summary>
[System.Serializable]
public class BGMData {
}
