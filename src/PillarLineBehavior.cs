using UnityEngine;

/// <summary>
/// Scrolls the line texture diagonally so connections look animated.
/// </summary>
public class PillarLineBehavior : MonoBehaviour {
    public float offset = 1;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Grows by 0.002 each frame, so the scroll speed depends on the frame rate.
        offset += 0.002f;
        GetComponentInChildren<Renderer>().materials[0].mainTextureOffset = new Vector2(-offset, offset);
	}
}
