/*
 * Keeps the settings for a background and runs a scrolling, frame-animated background texture.
 * Background only stores four values behind getters. BackgroundBehavior registers its object with
 * ControllerBehavior in Awake, loads its frames in Initialize, and puts frame 0 on the renderer in
 * Start, so Initialize must run before Start or a null texture is shown. Each Update scrolls the
 * texture and cycles through the frames.
 */
using UnityEngine;
using System;


[System.Serializable]
public class Background {
	
	private string firstImage;
	private int amountOfFrames;
	private int animationspeed;
	private float scrollspeed;
	
	public Background(string fi, int aof, int ans, float ss) {
		firstImage = fi;
		amountOfFrames = aof;
		animationspeed = ans;
		scrollspeed = ss;
	}
	
	public string getFirstImage() {return firstImage;}
	public int getAmountOfFrames() {return amountOfFrames;}
	public int getAnimationSpeed() {return animationspeed;}
	public float getScrollSpeed() {return scrollspeed;}
}

public class BackgroundBehavior : MonoBehaviour {
	
	Texture2D[] image = new Texture2D[1];
	int currentFrame = 1;
	int animationSpeed;
    float offset;
	int animationTimer;
	float scrollSpeed = .002f;
	Material dim;
	
	void Awake() {
		ControllerBehavior.background = this.gameObject;
	}
	
	void Start() {
		dim = (Material)Resources.Load ("Materials/dim");
		GetComponentInChildren<Renderer>().material.mainTexture = image[0];
		Vector2 textureScale = renderer.material.mainTextureScale;
		textureScale.x = transform.localScale.x;
		textureScale.y = transform.localScale.y;
		renderer.material.mainTextureScale = textureScale;
	}
	
	public void Initialize (String firstImage, int amountOfFrames, int animationspeed, float scrollspeed) {
		// Frames are loaded by appending the index to the base name: base "bg" with 3 frames loads
		// bg0, bg1 and bg2.
		image = new Texture2D[amountOfFrames];
		animationSpeed = animationspeed;
		animationTimer = animationSpeed;
		scrollSpeed = scrollspeed;
		for (int i = 0; i < amountOfFrames; i++) {
			image[i] = (Texture2D)Resources.Load ("Textures/Backgrounds/"+firstImage+i);
		}
	}
	
	void Update () {
        animationTimer++;
		offset += scrollSpeed;
	    // Timing counts Update calls, not seconds, and a speed of 0 turns animation off; with
	    // speed 3 the frame changes on every 4th Update, because the timer must pass 3 and then
	    // resets to 0.
	    if (animationTimer > animationSpeed && animationSpeed != 0) {
			animationTimer = 0;
			currentFrame++;
			if (currentFrame > image.Length-1) {
				currentFrame = 0;
			}
			GetComponentInChildren<Renderer>().materials[0].mainTexture = image[currentFrame];
		}
		// The offset grows by scrollSpeed on every Update, and negating x moves the texture
		// diagonally.
		GetComponentInChildren<Renderer> ().materials [0].mainTextureOffset = new Vector2 (-offset, offset);
	}
	
	/// <summary>
	/// Builds a two-material array with dim in slot 1 and the renderer's current material copied
	/// into slot 0, so the dim material draws over the background.
	/// </summary>
	public void setDim() {
		Material[] withDim = new Material[2];
		withDim [1] = dim;
		GetComponentInChildren<Renderer>().materials.CopyTo (withDim,0);
		GetComponentInChildren<Renderer> ().materials = withDim;
	}
	
	/// <summary>
	/// Keeps only the first material, which removes the overlay added by setDim.
	/// </summary>
	public void setEmpty() {
		Material[] noDim = new Material[1];
		noDim [0] = GetComponentInChildren<Renderer>().materials [0];
		GetComponentInChildren<Renderer> ().materials = noDim;
	}
}
