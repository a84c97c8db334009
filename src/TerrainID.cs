/// <summary>
/// Terrain kinds, four members valued 0 through 3.
/// </summary>
public enum TerrainID
{
	sunnyForest,
	desert,
	cave,
	village
}
