/*
 * Saves each shop category's locked value in list order, which AllTokensShop.Load then reads back
 * by index.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AllTokensShopData
{
    public List<int> tokenShopCategoryLockedStatuses = new List<int>();

    public AllTokensShopData(AllTokensShop a)
    {
        tokenShopCategoryLockedStatuses.Clear();

        foreach (TokenShopCategory t in a.tokenShopCategories) {
            tokenShopCategoryLockedStatuses.Add(t.locked);
        }
    }
}
