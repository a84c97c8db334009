/*
 * Holds one shop category's id, which is also its list position, its names, sprite and lock state,
 * with UnlockAll setting locked to 0.
 */
using UnityEngine;

public class TokenShopCategory
{
    public int id;
    public string technicalName;
    public string name;
    public Sprite sprite;

    public int locked;
    public int lockedByDefault;
    public TokenShopCategory unlockCategory;

    public TokenShopCategory(int id)
    {
        this.id = id;
        this.lockedByDefault = 0;
    }
}
