/*
 * Serializable snapshot of a TokenMarket: its constructor copies every field and converts each row
 * through TokenMarketRowData, and TokenMarket.LoadData reads the snapshot back in the same layout.
 */
using UnityEngine;

[System.Serializable]
public class TokenMarketData
{
    public int id;
    public string techName;

    public int startRows;
    public int startColumns;
    public int rows;
    public int columns;

    /// <summary>
    /// One entry per market row, in the same order, so LoadData can pair entries with rows by
    /// index.
    /// </summary>
    public TokenMarketRowData[] tokenMarketRowDatas;

    public int turnsBeforeStale;
    public int turnsBeforeStalePerDiscovery;

    public int reRollPrice;
    public int reRollPriceStarting;

    public int discountPriceFactor;
    public int discountTurnsRemaining;
    public int discountColumnIndex;
    public int discountMaxDuration;
    public int discountMaxDurationStarting;

    /// <summary>
    /// Copies the market's state at call time. The counters are copied while they are still
    /// counting down, so a loaded market continues them where they stopped.
    /// </summary>
    public TokenMarketData(TokenMarket tm)
    {
        id = tm.id;
        techName = tm.techName;

        startRows = tm.startRows;
        startColumns = tm.startColumns;
        rows = tm.rows;
        columns = tm.columns;

        tokenMarketRowDatas = new TokenMarketRowData[tm.tokenMarketRows.Count];
        for (int i = 0; i < tm.tokenMarketRows.Count; i++)
        {
            tokenMarketRowDatas[i] = new TokenMarketRowData(tm.tokenMarketRows[i]);
        }

        turnsBeforeStale = tm.turnsBeforeStale;
        turnsBeforeStalePerDiscovery = tm.turnsBeforeStalePerDiscovery;

        reRollPrice = tm.reRollPrice;
        reRollPriceStarting = tm.reRollPriceStarting;

        discountPriceFactor = tm.discountPriceFactor;
        discountTurnsRemaining = tm.discountTurnsRemaining;
        discountColumnIndex = tm.discountColumnIndex;
        discountMaxDuration = tm.discountMaxDuration;
        discountMaxDurationStarting = tm.discountMaxDurationStarting;
    }
}
