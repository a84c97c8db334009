using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Terrain of a battle circle or world circle; id is its TerrainID and its index in
/// ManageContent.terrainTypes. farmPriceFactor is in thousandths.
/// </summary>
public class TerrainType
{
	public int id;
	public string name;
	public string technicalName;
	public string description;
	public GameObject prefab;
	public GameObject worldPrefab;
	public int ambientSoundType;
	public int farmPriceFactor;
	public List<DLCType> inDLCs = new List<DLCType>();

	public TerrainType(int id)
	{
		this.id = id;
		name = "";
		technicalName = "";
		description = "";
		farmPriceFactor = 1000;
	}
}
