/*
 * Defines a gold and a silver mine type in ManageContent, then sets each one's total resources to
 * five turns of its production: gold at 10 per turn gives 50, and silver at 5 gives 25.
 */
using UnityEngine;

public class DefineMineTypes : MonoBehaviour
{
    private ManageContent mg;
    public Sprite goldSprite;
    public Sprite silverSprite;

    public void Define()
    {
        mg = GetComponent<ManageContent>();

        for (int i = 0; i < 2; i++)
        {
            mg.mineTypes.Add(new MineType(i));
        }

        MineType gold = mg.mineTypes[0];
        gold.technicalName = "gold_mine";
        gold.name = "Gold mine";
        gold.production = 10;
        gold.sprite = goldSprite;

        MineType silver = mg.mineTypes[1];
        silver.technicalName = "silver_mine";
        silver.name = "Silver mine";
        silver.production = 5;
        silver.sprite = silverSprite;

        PostProcess();
    }

    private void PostProcess()
    {
        // Shared by every mine type, so changing it scales all totals alike.
        int mineMaturityTurns = 5;

        foreach (MineType mineType in mg.mineTypes)
        {
            mineType.totalResources = mineType.production * mineMaturityTurns;
        }
    }
}
