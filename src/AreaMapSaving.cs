/*
 * Reads an area map from areamaps/<name>.txt, using "areas" when the name is empty, and parses it
 * as JSON. It returns null when the file is missing or parsing throws, and may also return null
 * straight from the parser.
 */
using UnityEngine;
using System.IO;

public class AreaMapSaving : MonoBehaviour
{
	public void Init()
	{
	}

	public AreaMapSave Load(string fnameNoExtension)
	{
		if(fnameNoExtension == "")
		{
			fnameNoExtension = "areas";
		}
		// A relative path, so File.Exists and StreamReader resolve it against the process working
		// directory.
		string filename = "areamaps/" + fnameNoExtension + ".txt";
		if(!System.IO.File.Exists(filename))
		{
			Debug.Log("File does not exist at:" + filename);
			return null;
		}
		StreamReader r = new StreamReader(filename);
		if(r == null)
		{
			Debug.LogError("LoadProgress: streamreader null");
			return null;
		}

		string jsonString = r.ReadToEnd();
		r.Close();
		try
		{
			AreaMapSave ars = JsonUtility.FromJson<AreaMapSave>(jsonString);
			if(ars == null)
			{
				Debug2.LogError("Saved progress is null after creating from json");
				return ars;
			}
			Debug.Log("Loading area map " + fnameNoExtension + " successful");
			return ars;
		}
		catch(System.Exception)
		{
			Debug2.LogError("Load areasmap: try failed");
		}
		return null;
	}
}

/// <summary>
/// JsonUtility only fills fields of types marked serializable.
/// </summary>
[System.Serializable]
public class AreaMapSave
{
	public AreaMapData[] areaMapDatas;
}
