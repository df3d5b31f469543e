using UnityEngine;

/// <summary>
/// The control sizes and places and the text speed. Places are floats, as Vector3 is not
/// serializable (Position_Angle does the same); they are local pixels from the centre of the
/// control panel on a 1080x1920 portrait screen.
/// </summary>
[System.Serializable]
public class SettingsData {
	public float crossKeySize = 1f;
	public float checkButtonSize = 1f;
	public float runButtonSize = 1f;
	public float menuButtonSize = 1f;
	// Menu sets the text speed to sliderValue * 0.1 s per character.
	public float sliderValue = 0.5f;

	// 初期配置: 十字キーは左下、調べるは右下、走るはその上、メニューは右上
	public float crossKeyPositionX = -320f;
	public float crossKeyPositionY = -700f;
	public float checkButtonPositionX = 360f;
	public float checkButtonPositionY = -700f;
	public float runButtonPositionX = 360f;
	public float runButtonPositionY = -480f;
	public float menuButtonPositionX = 420f;
	public float menuButtonPositionY = 840f;

	public Vector3 GetCrossKeyPosition(){
		return new Vector3 (crossKeyPositionX, crossKeyPositionY, 0f);
	}

	public Vector3 GetCheckButtonPosition(){
		return new Vector3 (checkButtonPositionX, checkButtonPositionY, 0f);
	}

	public Vector3 GetRunButtonPosition(){
		return new Vector3 (runButtonPositionX, runButtonPositionY, 0f);
	}

	public Vector3 GetMenuButtonPosition(){
		return new Vector3 (menuButtonPositionX, menuButtonPositionY, 0f);
	}
}
