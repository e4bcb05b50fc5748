/*
 * Hides the health display of its EnemyBehavior at start and takes no action on any frame.
 */
using UnityEngine;

public class StonecubeBehavior : MonoBehaviour
{
	
	
	
	
	private EnemyBehavior mainBehavior;
	
	void Start(){
		mainBehavior = gameObject.GetComponent<EnemyBehavior>();
		mainBehavior.isHPdrawn = false;
	}
	
	
	
	void Update(){}
		
	
	
	
}
