using UnityEngine;

/// <summary>
/// Kept across scene loads so the chosen stage name reaches the battle scene.
/// </summary>
public class PersistentLevelData : MonoBehaviour {

	// Use this for initialization
	void Start () {
        DontDestroyOnLoad(gameObject);
        ControllerBehavior.levelData = gameObject;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private string selectedStage;

    public void setStage(string stage)
    {
        selectedStage = stage;
    }
    public string getStage()
    {
        return selectedStage;
    }
}
