/*
 * Builds one TerrainType for each terrain kind, with its display name, a lowercase underscored
 * technical name and its two prefabs, and appends them to the ManageContent on the same
 * GameObject.
 */
using UnityEngine;

public class DefineTerrainTypes : MonoBehaviour
{
	public GameObject sunnyForestPrefab;
	public GameObject desertPrefab;
	public GameObject cavePrefab;
	public GameObject villagePrefab;
	public GameObject sunnyForestWorldPrefab;
	public GameObject desertWorldPrefab;
	public GameObject caveWorldPrefab;
	public GameObject villageWorldPrefab;

	ManageContent mg;

	/// <summary>
	/// One terrain per TerrainID, in that order, since terrains are looked up by (int)TerrainID.
	/// </summary>
	public void Define()
	{
		// Define has to run before anything reads terrainTypes. It fetches mg here so that Add can
		// append to it. If no ManageContent is attached, mg is null and the first Add throws.
		mg = GetComponent<ManageContent>();
		Add(TerrainID.sunnyForest, "Sunny Forest", sunnyForestPrefab, sunnyForestWorldPrefab);
		Add(TerrainID.desert, "Desert", desertPrefab, desertWorldPrefab);
		Add(TerrainID.cave, "Cave", cavePrefab, caveWorldPrefab);
		Add(TerrainID.village, "Village", villagePrefab, villageWorldPrefab);
	}

	void Add(TerrainID id, string name, GameObject prefab, GameObject worldPrefab)
	{
		// The constructor gets the enum's integer value, so each terrain's id matches its position
		// in the list only while Define adds terrains in enum order.
		TerrainType t = new TerrainType((int)id);
		t.name = name;
		// "Sunny Forest" becomes "sunny_forest".
		t.technicalName = name.ToLower().Replace(" ", "_");
		t.prefab = prefab;
		t.worldPrefab = worldPrefab;
		mg.terrainTypes.Add(t);
	}
}
