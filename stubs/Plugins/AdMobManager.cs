// Stand-in for the game's AdMob ad service (Google Mobile Ads): keeps whether the rectangle ad shows and logs it.
using UnityEngine;

public class AdMobManager : MonoBehaviour
{
	public bool isRectangleShown = false;

	public void ShowRectangle ()
	{
		isRectangleShown = true;
		Debug.Log ("AdMobManager: rectangle ad shown");
	}

	public void HideRectangle ()
	{
		isRectangleShown = false;
		Debug.Log ("AdMobManager: rectangle ad hidden");
	}
}
