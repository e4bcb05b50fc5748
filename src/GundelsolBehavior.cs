/*
 * Holds a beam attack on a player's arm for as long as the Accept button stays down. spawn links
 * the player and arm and creates a sunlight object, passing it this object, the damage and the
 * player's panel. Update follows the arm and calls destroy when the player is hit or the button is
 * released. destroy removes the sunlight, resets the buster, returns the player to Idle and
 * destroys this object.
 */
using UnityEngine;
using System.Collections;

public class GundelsolBehavior : MonoBehaviour {

	GameObject Arm;
	GameObject parent;

	public GameObject sunlight;

	int damage = 0;
	
	int direction = 0;
	
	AudioSource Audio;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		gameObject.transform.position = Arm.transform.position;
		if(parent.GetComponent<PlayerBehavior>().isHit || (!InputHandler.isKeyDown(InputHandler.Buttons.Accept, parent.GetComponentInChildren<PlayerBehavior>().playerNo)))
		{
			destroy();
		}
	}
	
	public void spawn(int dmg, GameObject player)
	{
		Audio = gameObject.GetComponentInChildren<AudioSource>();
		parent = player;
		Arm = player.GetComponentInChildren<PlayerBehavior>().armBone;
		gameObject.transform.position = Arm.transform.position;
		damage = dmg;
		sunlight = this.InstantiateLayered(Resources.Load<GameObject>("Prefabs/Attacks/sunlight"));
		sunlight.GetComponent<sunlightBehavior>().spawn(gameObject, damage, player.GetComponentInChildren<PlayerBehavior>().currentPanelIndex);
	}
	
	IEnumerator shoot()
	{
		yield return new WaitForSeconds(0);
	}
	
	public void destroy()
	{
		sunlight.GetComponent<sunlightBehavior>().destroy();
		parent.GetComponent<PlayerBehavior>().setBuster(0);
		parent.animation.Play("Idle");
		Destroy(gameObject);
	}
}
