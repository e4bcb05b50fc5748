using UnityEngine;

public class MegaNaviBehavior : MonoBehaviour
{
		private Texture texwface;
		
		// Use this for initialization
		void Start ()
		{	
				// A missing asset loads as null, which then clears every material's texture.
				texwface = Resources.Load<Texture>("Textures/megaman");
				Renderer[] components = this.GetComponentsInChildren<Renderer> (); 
				foreach (Renderer rend in components) {
						// Reading materials gives this renderer its own material instances, so
						// shared materials elsewhere are not touched.
						foreach(Material mat in rend.materials){
							mat.mainTexture = texwface;
						}
				}
		}

		/// <summary>
		/// Runs every frame so materials added or swapped after Start still get the texture and a
		/// 0.5 alpha cutoff.
		/// </summary>
		void Update ()
		{
				Renderer[] components = this.GetComponentsInChildren<Renderer> (); 
				foreach (Renderer rend in components) {
						foreach(Material mat in rend.materials){
							mat.mainTexture = texwface;
							print(mat.GetFloat("_Cutoff"));
							mat.SetFloat("_Cutoff", 0.5f);
						}
				}
		}
	
}
