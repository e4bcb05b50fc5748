using UnityEngine;

public class TileBackground : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		// This sets the frame rate for the whole application, not just this scene.
		Application.targetFrameRate = 60;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Advances 0.0025 per frame, so at 60 fps one full texture repeat takes about 6.7 seconds.
		// X is held at 0.
		gameObject.renderer.material.mainTextureOffset = new Vector2(0f, gameObject.renderer.material.mainTextureOffset.y + 0.0025f);
	}
}
