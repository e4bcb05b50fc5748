using UnityEngine;

/// <summary>
/// Save data access indicator: blinks in the lower right corner for half a second, then removes
/// its object.
/// </summary>
public class DataAccessAnimation : MonoBehaviour {

	private Texture2D icon;
	private int timer;

	void Awake(){
		icon = Resources.Load<Texture2D>("Textures/GUI/dataAccess");
	}

	void Update(){
		timer++;
		if(timer >= 30){
			Destroy(gameObject);
		}
	}

	void OnGUI(){
		if(timer % 8 < 4){
			GUI.DrawTexture(new Rect(Screen.width - 40, Screen.height - 40, 32, 32), icon);
		}
	}
}
