/*
 * A serializable pair of a name and an integer position, set once in the constructor and read
 * through getters.
 */
using System;

[Serializable]
public class EnemyData
{
    private string name;
    private int position;

    public EnemyData(string n, int p){
        name = n;
        position = p;
    }

    public string getName(){
        return name;
    }
    public int getPosition(){
        return position;
    }
}
