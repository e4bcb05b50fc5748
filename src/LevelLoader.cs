/*
 * Holds one level's data as a binary-serializable object and reads one back from a file under
 * Levels/.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

[System.Serializable]
public class Level{
	public Level(Background b, EnemyData[] e, string[] r, int[] p, string n, string t, string s){
		background = b;
		enemies = e;
		rewards = r;
		panels = p;
		name = n;
		text = t;
		song = s;
	}
	public Level(){
	}
	public Background background;
	public string[] rewards;
	public int[] panels;
	public EnemyData[] enemies = new EnemyData[3];
	public string name;
	public string text;
	public string song;
}

public class LevelLoader{

	public LevelLoader () {
	}

	public static Level LoadLevel(string path){
		// The path is relative to the working directory; the using block closes the stream even
		// when Deserialize or the cast throws.
		using (Stream stream = File.Open ("Levels/" + path, FileMode.Open)) {
			BinaryFormatter bFormatter = new BinaryFormatter ();
			return (Level) bFormatter.Deserialize (stream);
		}
	}
}
