/*
 * Searches a navi's hierarchy, including the root, for the first object whose name, or whose audio
 * clip's name, matches the string, and returns null when none matches.
 */
using UnityEngine;

public static class NaviHelperMethods {
	
	public static GameObject findObjectInNavi(GameObject o, string s)
	{
		foreach(Component c in o.GetComponentsInChildren<Component>())
		{
			if(c.name == s)
			{
				return c.gameObject;
			}
		}
		return null;
	}
	
	public static AudioSource findAudioInNavi(GameObject o, string s)
	{
		foreach(AudioSource a in o.GetComponentsInChildren<AudioSource>())
		{
			if(a.clip.name == s)
			{
				return a;
			}
		}
		return null;
	}
}
