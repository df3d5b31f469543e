// Stand-in for SocialConnector (the platform's share sheet): logs what would be shared.
using UnityEngine;

public static class SocialConnector
{
	public static void Share (string text, string url, string textureUrl)
	{
		Debug.Log ("SocialConnector: share text \"" + text + "\", url \"" + url + "\", image \"" + textureUrl + "\"");
	}
}
