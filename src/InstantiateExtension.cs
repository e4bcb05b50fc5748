/*
 * Clones a prefab and puts the clone and its direct children on one layer: either the calling
 * behaviour's layer or a layer that is passed in.
 */
using UnityEngine;
using System.Collections.Generic;  // for List<> 
public static class InstantiateExtension
{
		public static GameObject InstantiateLayered(this MonoBehaviour parent, Object original )
		{
				GameObject newObj = Object.Instantiate(original) as GameObject;
		
				// Enumerating a Transform yields only direct children, so deeper descendants keep
				// the prefab's layers.
				foreach(Transform child in newObj.transform)
				{
						child.gameObject.layer = parent.gameObject.layer;
				}
			newObj.layer = parent.gameObject.layer;
				return newObj;        
		}
    
	public static GameObject InstantiateLayered(this MonoBehaviour parent, Object original, int layer)
	{
		GameObject newObj = Object.Instantiate(original) as GameObject;
		
		foreach(Transform child in newObj.transform)
		{
			child.gameObject.layer = layer;
		}
		newObj.layer = layer;
		return newObj;        
	}
}
