/// <summary>
/// Holds a stage's progress: where it sits on the map, whether it is beaten or accessible, its rank
/// and its time. The rank and time stay null until they are set.
/// </summary>
public class Stage {

	public const int START = 0, NORMAL = 1, CUSTOM = 2, STORY = 3, KEY = 4, FINAL = 5;

	private string name;
	private int x;
	private int y;
	public bool beat;
	public bool accessible;
	private int stagetype;
	private string currentarea;
	private string rank;
	private string time;
	
	
	/// <summary>
	/// path is stored as the stage name, and getName returns it.
	/// </summary>
	public Stage(string path, int posx, int posy, bool beaten, int type, string area){
		this.name = path;
		this.x = posx;
		this.y = posy;
		this.beat = beaten;
		this.stagetype = type;
		this.currentarea = area;
	}
	
	//sets the S ranking
	public void setRank(string r){
		this.rank = r;
	}
	
	//sets the beaten boolean to true
	public void setBeaten(){
		this.beat = true;
	}
	
	//Set time the player beaten the stage
	public void setTime(string t){
		this.time = t;
	}
	
	//gets the S ranking
	public string getRank(){
		return this.rank;
	}
	
	//gets the time
	public string getTime(){
		return this.time;
	}
	
	// gets the name of the file
	public string getName(){
		return this.name;
	}
	
	//gets the x position
	public int getX(){
		return this.x;
	}
	
	//gets the y position
	public int getY(){
		return this.y;
	}
	
	//gets if the stage is beaten
	public bool isBeaten(){
		return this.beat;
	}
	
	//gets what type of stage this stage is
	public int getType(){
		return this.stagetype;
	}
	
	//tells which world this stage will be a part of
	public string getArea(){
		return this.currentarea;
	}
}
