/*
 * Serializable snapshot of a mine: the given id, its grid cell and its mine type id.
 */
using System;

[Serializable]
public class MineData
{
    public int id;
    public int x;
    public int y;
    public int mineTypeId;

    public MineData(int tid, Mine t)
    {
        id = tid;
        x = t.gridPos.x;
        y = t.gridPos.y;
        mineTypeId = t.mineType.id;
    }
}
