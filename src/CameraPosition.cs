/// <summary>
/// The type of SaveData's cameraPosition and camPositionList; nothing reads a member of it.
/// </summary>
[System.Serializable]
public class CameraPosition {
}
