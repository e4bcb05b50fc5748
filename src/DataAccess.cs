/*
 * Keeps the game's save state in one static Data object, stored in eguze.sav with BinaryFormatter.
 * getData loads the file on its first call and returns the cached object afterwards. Load writes a
 * default save through saveDefault when the file is missing, then reads it back. Reading passes
 * through SaveDataBinder, which refuses any type other than Data, stageState, Folders, Pack,
 * strings, primitives, and arrays or Lists of these.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public static class DataAccess
{
	public static Data data;
	public static int battleCounter;
	public static bool initialized = false;

	/// <summary>
	/// Each call spawns a DataAccessAnimation object and sets the frame target to 60, whether or
	/// not the data is cached. initialized is set only after Load returns, so a Load that throws is
	/// tried again on the next call.
	/// </summary>
	public static Data getData()
	{
		accessAnimation();
		Application.targetFrameRate = 60;
		if(initialized){return data;}
		Load();
		initialized = true;
		return data;
	}

	public static void accessAnimation()
	{
		// Each call adds a new GameObject holding a DataAccessAnimation; Save makes two, because
		// it also calls getData.
		new GameObject().AddComponent<DataAccessAnimation>();
	}

	public static void Save()
	{
		accessAnimation();
		// Serializes a fresh top-level copy; FileMode.Create replaces any earlier file.
		Data saveData = new Data(getData());
		//You can add or remove info from Data as you see fit
		//eguze.sav comes from Egu as the acronym for Elemental Gunner
		Stream stream = File.Open("eguze.sav", FileMode.Create);
		BinaryFormatter bFormatter = new BinaryFormatter();
		bFormatter.Serialize(stream, saveData);
		stream.Close();
	}

	public static void saveDefault()
	{
		accessAnimation();
		// Default state: no stages, a 6 by 8 style grid all false, a 0 by 0 current style, 1000
		// zenny, 0 keys and 60 uncollected chips.
		Data defData = new Data(null, new List<stageState>(), new bool[6,8], 
		                        new string[]{},
		                        new Pack(),
		                        new int[0,0],
		                        new bool[]{},
		                        new bool[]{},
		                        1000,
		                        0,
		                        string.Empty,
		                        new bool[60]);
		// Three folder slots, the first holding the default folder. The pack starts holding the
		// same 30 chips as the default folder.
		defData.folder = new Folders[3];
		defData.folder[0] = FolderSaveLoad.defaultFolder();
		defData.folder[1] = new Folders();
		defData.folder[2] = new Folders();
		// Pack copies the default entries into its own lists, while slot 0 keeps FolderSaveLoad's
		// shared static arrays.
		defData.pack = new Pack(FolderSaveLoad.defaultFolder().chipNames, FolderSaveLoad.defaultFolder().chipCodes);
		Stream stream = File.Open("eguze.sav", FileMode.Create);
		BinaryFormatter bFormatter = new BinaryFormatter();
		bFormatter.Serialize(stream, defData);
		stream.Close();
	}

	public static void Load()
	{
		accessAnimation();
		if(File.Exists("eguze.sav"))
		{
			using(Stream stream = File.Open("eguze.sav", FileMode.Open))
			{
				BinaryFormatter bFormatter = new BinaryFormatter();
				bFormatter.Binder = new SaveDataBinder();
				data = (Data)bFormatter.Deserialize(stream);
			}
		}
		else
		{
			// saveDefault creates eguze.sav, so the second Load finds the file and the recursion
			// stops.
			saveDefault();
			Load();
		}
	}
}

//Only lets the save data types through when reading a save file
public sealed class SaveDataBinder : SerializationBinder
{
	/// <summary>
	/// Called for each type named in the stream; throwing here makes Deserialize fail instead of
	/// building that type.
	/// </summary>
	public override System.Type BindToType(string assemblyName, string typeName)
	{
		System.Type type = System.Type.GetType(typeName + ", " + assemblyName);
		if(!isAllowed(type))
		{
			throw new SerializationException("Unexpected type in save file: " + typeName);
		}
		return type;
	}

	private static bool isAllowed(System.Type type)
	{
		if(type == null){return false;}
		// Arrays are judged by their element type, so bool[,] passes as bool. Generics pass only
		// as List<T> with an allowed T, such as List<stageState>. A name that does not resolve
		// gives null and is refused.
		if(type.IsArray){return isAllowed(type.GetElementType());}
		if(type.IsGenericType)
		{
			if(type.GetGenericTypeDefinition() != typeof(List<>)){return false;}
			foreach(System.Type arg in type.GetGenericArguments())
			{
				if(!isAllowed(arg)){return false;}
			}
			return true;
		}
		return type.IsPrimitive || type == typeof(string) || type == typeof(Data) ||
		       type == typeof(stageState) || type == typeof(Folders) || type == typeof(Pack);
	}
}

[System.Serializable]
public class Data
{
	public Folders[] folder;
	public List<stageState> stageData;
	public bool[,] unlockedStyles;
	public string[] unlockedStages;
	public Pack pack;
	public int[,] currentStyle;
	public bool[] unlockedCrosses;
	public bool[] unlockedNavis;
	public int zenny;
	public int keys;
	public string other;
	public int currentNavi;
	public bool[] collectedChips;

	public Data(Folders[] fol, List<stageState> stgDat, bool[,] unlkStyl, 
	            string[] unlkStg, Pack pak, int[,] curStyl, bool[] unlkCross,bool[] unlkNavi, 
	            int zny, int kys, string othr, bool[] chps)
	                //Add things you want to save in the parameters of the Data function.
	{
		folder = fol;
		stageData = stgDat;
		unlockedStyles = unlkStyl;
		unlockedStages = unlkStg;
		pack = pak;
		currentStyle = curStyl;
		unlockedCrosses = unlkCross;
		unlockedNavis = unlkNavi;
		zenny = zny;
		keys = kys;
		other = othr;
		collectedChips = chps;
	}

	/// <summary>
	/// Copies references only, so the new Data and its source share arrays, lists and Pack.
	/// </summary>
	public Data(Data data)
	{
		folder = data.folder;
		stageData = data.stageData;
		unlockedStyles = data.unlockedStyles;
		unlockedStages = data.unlockedStages;
		pack = data.pack;
		currentStyle = data.currentStyle;
		unlockedCrosses = data.unlockedCrosses;
		unlockedNavis = data.unlockedNavis;
		zenny = data.zenny;
		keys = data.keys;
		other = data.other;
		collectedChips = data.collectedChips;
	}
}

//Should have stored previous scores, high scores, or other info, but this is fine now
[System.Serializable]
public class stageState
{
	public string name;
	public bool beaten;
	public string rank;
	public string time;

	public stageState(string n, bool b, string r, string t)
	{
		name = n;
		beaten = b;
		rank = r;
		time = t;
	}
}

[System.Serializable]
public class Folders
{
	public string[] chipNames;
	public char[] chipCodes;

	public Folders(string[] names, char[] codes)
	{
		chipNames = names;
		chipCodes = codes;
	}
	public Folders()
	{
		chipNames = new string[]{};
		chipCodes = new char[]{};
	}

	public void ReplaceChip(string name, char code, int position)
	{
		chipNames[position] = name;
		chipCodes[position] = code;
	}

	public void ReplaceChip(Folders folder, int posOld, int posNew)
	{
		chipNames[posNew] = folder.chipNames[posOld];
		chipCodes[posNew] = folder.chipCodes[posOld];
	}
}

[System.Serializable]
public class Pack
{
	public List<string> chipNames = new List<string>();
	public List<char> chipCodes = new List<char>();

	public Pack(string[] names, char[] codes)
	{
		// The field initializers already made empty lists, so inserting at 0 leaves copies of
		// names and codes in order, independent of the source arrays.
		chipNames.InsertRange(0, names);
		chipCodes.InsertRange(0, codes);

	}
	public Pack()
	{
		chipNames = new List<string>();
		chipCodes = new List<char>();
	}
	
	public void ReplaceChip(string name, char code, int position)
	{
		chipNames[position] = name;
		chipCodes[position] = code;
	}
	
	public void ReplaceChip(Folders folder, int posOld, int posNew)
	{
		chipNames[posNew] = folder.chipNames[posOld];
		chipCodes[posNew] = folder.chipCodes[posOld];
	}
}
