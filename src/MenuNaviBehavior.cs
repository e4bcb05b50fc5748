using UnityEngine;

public class MenuNaviBehavior : MonoBehaviour
{	
		// Use this for initialization
		void Start ()
		{
			transform.localPosition = new Vector3 (8.47f, 0.25f, -31.37f);	
		}
		
		// Update is called once per frame
		void Update ()
		{
		
		}
}
