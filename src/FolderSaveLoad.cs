/*
 * Writes and reads single Folders objects, each in its own file, using BinaryFormatter, with
 * SaveDataBinder guarding reads. A loader that finds its file missing calls saveDefault, which
 * writes the default folder into whichever of Folder.bin, 1, 2, 3 and pack is absent, and then
 * loads again. defaultFolder rebuilds the fixed 30-chip starter layout in two static arrays and
 * wraps them in a Folders object.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
public class FolderSaveLoad
{
	//This can only save one folder at a time
	//Only the first three folders and the pack are used
	public static string[] chipNames = new string[30];
	public static char[] chipCodes = new char[30];
	public static void SaveFolder(string[] cNames, char[] cCodes)
	{
		Folders folderData = new Folders(cNames, cCodes);
		
		// FileMode.Create overwrites any earlier Folder.bin.
		Stream stream = File.Open("Folder.bin", FileMode.Create);
		BinaryFormatter bFormatter = new BinaryFormatter();
		bFormatter.Serialize (stream, folderData);
		stream.Close();
	}
	
	public static Folders LoadFolder()
	{
		if(File.Exists("Folder.bin"))
		{
			using(Stream stream = File.Open("Folder.bin", FileMode.Open))
			{
				BinaryFormatter bFormatter = new BinaryFormatter();
				bFormatter.Binder = new SaveDataBinder();
				return (Folders)bFormatter.Deserialize(stream);
			}
		}
		else
		{
			// When Folder.bin is missing, the default files that are missing are written first and
			// then read back.
			saveDefault();
			// Recursion stops here because Folder.bin now exists.
			return LoadFolder();
		}
	}

	public static void saveDefault()
	{
		// Existing files are left alone, so a call only fills gaps and never resets a saved
		// folder.
		if(!File.Exists("Folder.bin"))
			SaveFolder(FolderSaveLoad.defaultFolder().chipNames, 
			           FolderSaveLoad.defaultFolder().chipCodes);

		// This writes whichever of the files "1", "2", "3" and "pack" is missing, each holding the
		// default folder.
		if(!File.Exists("1"))
			SaveFolder("1", FolderSaveLoad.defaultFolder().chipNames, 
			           FolderSaveLoad.defaultFolder().chipCodes);
		if(!File.Exists("2"))
			SaveFolder("2", FolderSaveLoad.defaultFolder().chipNames, 
			           FolderSaveLoad.defaultFolder().chipCodes);
		if(!File.Exists("3"))
			SaveFolder("3", FolderSaveLoad.defaultFolder().chipNames, 
			           FolderSaveLoad.defaultFolder().chipCodes);
		if(!File.Exists("pack"))
			SaveFolder("pack", FolderSaveLoad.defaultFolder().chipNames, 
			           FolderSaveLoad.defaultFolder().chipCodes);
	}
	
	/// <summary>
	/// name is used directly as a relative file path, as in "1" or "pack".
	/// </summary>
	public static void SaveFolder(string name, string[] cNames, char[] cCodes)
	{
		Folders folderData = new Folders(cNames, cCodes);
		
		Stream stream = File.Open(name, FileMode.Create);
		BinaryFormatter bFormatter = new BinaryFormatter();
		bFormatter.Serialize (stream, folderData);
		stream.Close();
	}
	
	public static Folders LoadFolder(string name)
	{
		if(File.Exists(name))
		{
			using(Stream stream = File.Open(name, FileMode.Open))
			{
				BinaryFormatter bFormatter = new BinaryFormatter();
				bFormatter.Binder = new SaveDataBinder();
				return (Folders)bFormatter.Deserialize(stream);
			}
		}
		else
		{
			// When the named file is missing, the missing defaults are written and read back.
			saveDefault();
			return LoadFolder(name);
		}
	}
	
	public static Folders defaultFolder()
	{
		// Fills names and codes in fixed runs by index: 0-2 ChipRecov10 '*', 3-6 ChipWidesword
		// 'S', 7-9 ChipLongsword 'S', 10-11 ChipSword '*', 12-15 ChipVulcan1 'A', 16-19
		// ChipAreaGrab '*', 20-21 ChipMiniBomb 'B', 22 ChipCannon 'B', 23 ChipVulcan1 'B', 24-26
		// ChipCannon 'A', 27-29 ChipMiniBomb 'A'.
		for(int i = 0; i < chipNames.Length; i++)
		{
			if(i < 3)
			{
				chipNames[i] = "ChipRecov10";
			}
			else if(i < 7)
			{
				chipNames[i] = "ChipWidesword";
			}
			else if(i < 10)
			{
				chipNames[i] = "ChipLongsword";
			}
			else if(i < 12)
			{
				chipNames[i] = "ChipSword";
			}
			else if(i < 16)
			{
				chipNames[i] = "ChipVulcan1";
			}
			else if(i < 20)
			{
				chipNames[i] = "ChipAreaGrab";
			}
			else if(i < 22)
			{
				chipNames[i] = "ChipMiniBomb";
			}
			else if(i < 23)
			{
				chipNames[i] = "ChipCannon";
			}
			else if(i < 24)
			{
				chipNames[i] = "ChipVulcan1";
			}
			else if(i < 27)
			{
				chipNames[i] = "ChipCannon";
			}
			else
			{
				chipNames[i] = "ChipMiniBomb";
			}
		}
		
		for(int i = 0; i < chipCodes.Length; i++)
		{
			if(i < 3)
			{
				chipCodes[i] = '*';
			}
			else if(i < 7)
			{
				chipCodes[i] = 'S';
			}
			else if(i < 10)
			{
				chipCodes[i] = 'S';
			}
			else if(i < 12)
			{
				chipCodes[i] = '*';
			}
			else if(i < 16)
			{
				chipCodes[i] = 'A';
			}
			else if(i < 20)
			{
				chipCodes[i] = '*';
			}
			else if(i < 22)
			{
				chipCodes[i] = 'B';
			}
			else if(i < 23)
			{
				chipCodes[i] = 'B';
			}
			else if(i < 24)
			{
				chipCodes[i] = 'B';
			}
			else if(i < 27)
			{
				chipCodes[i] = 'A';
			}
			else
			{
				chipCodes[i] = 'A';
			}
		}
		
		return new Folders(chipNames, chipCodes);
	}
}
