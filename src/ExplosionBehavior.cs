/*
 * Plays a short explosion at a panel. Setup chooses the panel and, if asked, a random offset;
 * Start then hides every child renderer, starts the phase coroutine and places the object. The
 * coroutine shows the first renderer, switches to the second, enlarges and retextures it, fades it
 * in three alpha steps, and destroys the object after about 0.32 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ExplosionBehavior : MonoBehaviour {

    bool locRandom = false;
    System.Random locRandomizer = new System.Random();
    int loc = 1;
    List<Renderer> explosionStage = new List<Renderer>();
    Vector3 offset;

    void Start () {
        foreach(Renderer r in gameObject.GetComponentsInChildren<Renderer>()){
            r.enabled = false;
            explosionStage.Add(r);
        }

        StartCoroutine(ExplosionPhases());
        // Positioned in Start, after Setup has set loc and the random offset.
        transform.position = ControllerBehavior.panels[loc].transform.position;
        transform.Translate(new Vector3(0.5f,0,0) + offset, ControllerBehavior.panels[loc].transform);
    }
	
	void Update () {
        
	}

    /// <summary>
    /// With rand, x and y each get an offset in (-1, 0], so together with the fixed 0.5 shift the x
    /// offset from the panel falls in (-0.5, 0.5].
    /// </summary>
    public void Setup(int l, bool rand){
        locRandom = rand;
        loc = l;
        if(locRandom){
            offset = new Vector3(-(float)locRandomizer.NextDouble()*1f, -(float)locRandomizer.NextDouble()*1f, 0);
        }
    }

    /// <summary>
    /// Needs at least two child renderers. Three drops of 0.33 take a fully opaque material's alpha
    /// down to about 0.01.
    /// </summary>
    IEnumerator ExplosionPhases(){
        explosionStage[0].enabled = true;
        yield return new WaitForSeconds(0.08f);
        explosionStage[0].enabled = false;
        explosionStage[1].enabled = true;
        yield return new WaitForSeconds(0.08f);
        transform.localScale = new Vector3(1.2f,1.2f,1.2f);
        explosionStage[1].material.mainTexture = Resources.Load<Texture2D>("Textures/explosion1");
        yield return new WaitForSeconds(0.08f);
        yield return new WaitForSeconds(0.02f);
        explosionStage[1].material.color = new Color(explosionStage[1].material.color.r, explosionStage[1].material.color.g,explosionStage[1].material.color.b,explosionStage[1].material.color.a - .33f);
        yield return new WaitForSeconds(0.02f);        
        explosionStage[1].material.color = new Color(explosionStage[1].material.color.r, explosionStage[1].material.color.g,explosionStage[1].material.color.b,explosionStage[1].material.color.a - .33f);
        yield return new WaitForSeconds(0.02f);
        explosionStage[1].material.color = new Color(explosionStage[1].material.color.r, explosionStage[1].material.color.g,explosionStage[1].material.color.b,explosionStage[1].material.color.a - .33f);
        yield return new WaitForSeconds(0.02f);
        Destroy(this.gameObject);        
    }
}
