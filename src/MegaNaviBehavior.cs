/*
 * Loads one texture and applies it to every material of every child renderer, first in Start and
 * then again each frame, where Update also logs each material's _Cutoff value and then sets it to
 * 0.5.
 */
using UnityEngine;

public class MegaNaviBehavior : MonoBehaviour
{
		private Texture texwface;
		
		// Use this for initialization
		void Start ()
		{	
				texwface = Resources.Load<Texture>("Textures/megaman");
				Renderer[] renderers = this.GetComponentsInChildren<Renderer> (); 
				foreach (Renderer rend in renderers) {
						foreach(Material mat in rend.materials){
							mat.mainTexture = texwface;
						}
				}
		}

		void Update ()
		{
				Renderer[] renderers = this.GetComponentsInChildren<Renderer> (); 
				foreach (Renderer rend in renderers) {
						foreach(Material mat in rend.materials){
							mat.mainTexture = texwface;
							// Prints the value before the next line forces it back to 0.5.
							print(mat.GetFloat("_Cutoff"));
							mat.SetFloat("_Cutoff", 0.5f);
						}
				}
		}
	
}
