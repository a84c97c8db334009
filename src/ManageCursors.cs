/*
 * Switches the hardware cursor between textures in cursorsS by fixed index and records that index
 * in cursorType. The indices used run from 0 to 6, so cursorsS needs at least seven textures;
 * build and ability share index 4 with hotspot (7, 8).
 */
using System.Collections.Generic;
using UnityEngine;

public class ManageCursors : MonoBehaviour
{
	public int cursorType;

	public List<int> edgeScrollCursorTypes;

	public List<Texture2D> cursorsS = new List<Texture2D>();

	private void Awake()
	{
		SetCursorDefault();
		// These are the four scroll cursor indices, so cursorType can be matched against them.
		edgeScrollCursorTypes.Add(5);
		edgeScrollCursorTypes.Add(3);
		edgeScrollCursorTypes.Add(6);
		edgeScrollCursorTypes.Add(2);
	}

	private void Update()
	{
	}

	public void SetCursorDefault()
	{
		SetCursorWithSize(1);
	}

	public void SetCursorAttack()
	{
		SetCursorWithSize(0);
	}

	public void SetCursorBuild()
	{
		SetCursorWithSize(4, 7f, 8f);
	}

	public void SetAbilityCursor()
	{
		SetCursorWithSize(4, 7f, 8f);
	}

	public void SetCursorScrollRight()
	{
		SetCursorWithSize(5);
	}

	public void SetCursorScrollLeft()
	{
		SetCursorWithSize(3);
	}

	public void SetCursorScrollUp()
	{
		SetCursorWithSize(2);
	}

	public void SetCursorScrollDown()
	{
		SetCursorWithSize(6);
	}

	private void SetCursorWithSize(int index, float offSetX = 0f, float offSetY = 0f)
	{
		cursorType = index;
		// The hotspot is measured from the texture's top-left corner; the default (0, 0) is that
		// corner.
		Vector2 hotspot = new Vector2(offSetX, offSetY);
		Cursor.SetCursor(cursorsS[index], hotspot, CursorMode.Auto);
	}
}
