/*
 * Keeps one persistent instance that records the device's system language at startup, destroying
 * later duplicates.
 */
using Pathfinding.Serialization.JsonFx;
using UnityEngine;

public class LanguageManager : SingletonMonoBehaviour<LanguageManager>
{
    public SystemLanguage language = SystemLanguage.Japanese;

    private void Awake()
	{
		if (this == Instance)
		{
        	language = Application.systemLanguage;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
