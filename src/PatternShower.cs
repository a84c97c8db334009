using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marks the grid cells a line-pattern ability covers, one square per cell, reusing its squares.
/// </summary>
public class PatternShower : MonoBehaviour
{
	public GameObject squarePrefab;

	List<GameObject> squares = new List<GameObject>();
	General general;
	string debugName;

	public void Init(string debugName)
	{
		this.debugName = debugName;
		general = GameObject.Find("Manager").GetComponent<General>();
	}

	/// <summary>
	/// Covers the cells between the two grid positions, both ends included.
	/// </summary>
	public void ShowLine(V2Int fromGridPos, V2Int toGridPos)
	{
		List<V2Int> cells = general.gridLineOverlap.GetGridPositionsOnLine(fromGridPos, toGridPos);
		while (squares.Count < cells.Count)
		{
			GameObject square = Instantiate(squarePrefab, transform);
			square.name = debugName + " pattern " + squares.Count;
			squares.Add(square);
		}
		int cellSize = general.cellSize;
		for (int i = 0; i < squares.Count; i++)
		{
			squares[i].SetActive(i < cells.Count);
			if (i < cells.Count)
			{
				squares[i].transform.position = new Vector3((cells[i].x * cellSize + cellSize / 2) / 1000f, (cells[i].y * cellSize + cellSize / 2) / 1000f);
			}
		}
	}

	public void Hide()
	{
		foreach (GameObject square in squares)
		{
			square.SetActive(false);
		}
	}

	public void Remove()
	{
		foreach (GameObject square in squares)
		{
			Destroy(square);
		}
		squares.Clear();
	}
}
