/*
 * Serializable state of one save: player name and settings, flags, items and their order, saved
 * object transforms, camera data and sound data.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SaveData {
	public string playerName;
	public string difficulty;
	public string dateTime;
	public float gameTime;
	public int tapCount;
	//タイトル設定
	public string sceneName;
	public string camera;
	public bool isBGM;
	public bool isSE;
	public bool isVibrate;
	public Dictionary<string,int> flags;
	public Dictionary<string,MyItem> items;
	//アイテムの並び替え
	public List<string> itemList;
	public Dictionary<string,Position_Angle> eventObjects;
	public Dictionary<string,Position_Angle> pausableObjects;
	public CameraPosition cameraPosition;
	public List<CameraPosition> camPositionList;
	public List<BGMData> soundDataList;
	public string filmColor;

	public string GetTime(){
		// Shows the whole seconds of gameTime as hh:mm:ss; for example, 3725.9 gives 01:02:05.
		return new System.TimeSpan(0, 0, (int)gameTime).ToString();
	}
}
