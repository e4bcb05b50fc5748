/*
 * Scrolls a tiled background texture diagonally and, when Initialize supplies frames with a
 * nonzero speed, cycles through them. Start sets the tiling from the transform's local scale, and
 * Update shifts the offset by scrollSpeed every frame.
 */
using UnityEngine;

public class MenuBackgroundBehavior : MonoBehaviour {
	
	private float scrollSpeed = 0.002f;
	private Texture2D[] image = new Texture2D[1];
	private int currentFrame = 1, animationSpeed, animationTimer;
	private float offset;

	void Start () {
		image[0] = Resources.Load<Texture2D>("Textures/Backgrounds/test1");
		GetComponentInChildren<Renderer>().material.mainTexture = image[0];
		Vector2 scale = renderer.material.mainTextureScale;
		scale.x = transform.localScale.x;
		scale.y = transform.localScale.y;
		renderer.material.mainTextureScale = scale;
	}
	
	public void Initialize(string firstImage, int amountOfFrames, int animationspeed, float scrollspeed){
		// Frame files are named firstImage followed by 0 up to amountOfFrames - 1.
		image = new Texture2D[amountOfFrames];
		animationSpeed = animationspeed;
		animationTimer = animationSpeed;
		scrollSpeed = scrollspeed;
		for(int a = 0; a < amountOfFrames; a++)
			image[a] = Resources.Load<Texture2D>("Textures/Backgrounds/" + firstImage + a);
	}
	
	void Update () {
		animationTimer++;
		offset += scrollSpeed;
		// With a speed of 4, the frame changes every fifth update; a speed of 0 turns animation
		// off.
		if(animationTimer > animationSpeed && animationSpeed != 0){
			animationTimer = 0;
			currentFrame++;
			if(currentFrame > (image.Length - 1)){
				currentFrame = 0;
			}
			GetComponentInChildren<Renderer>().materials[0].mainTexture = image[currentFrame];
		}
		GetComponentInChildren<Renderer>().materials[0].mainTextureOffset = new Vector2(-offset,offset);
	}
}
