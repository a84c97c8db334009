/*
 * Carries the grid position and mine type for one mine; the constructor only copies its arguments.
 */
using UnityEngine;

public class CreateMineRequest
{
    public int gridX, gridY;
    public MineType mineType;

    public CreateMineRequest(int gridX, int gridY, MineType mineType)
    {
        this.gridX = gridX;
        this.gridY = gridY;
        this.mineType = mineType;
    }
}
